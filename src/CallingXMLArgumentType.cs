/*
 * Distinguishes an input-data XML argument from an output-result XML argument.
 */
namespace IXVEVO.SmartApp.UCDE.Win32.Exe
{
  public enum CallingXMLArgumentType
  {
    InData,
    OutResult
  }
}
