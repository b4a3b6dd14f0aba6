/*
 * Arguments handed to a function: the calling type, and for property functions the in-data and
 * out-result arguments and the extension context, typed as object.
 */
namespace IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.Interface
{
  public class InterfaceArgument
  {
    public CallingTypeEnum ArgumentType { get; set; }
  }

  public class PropertiesArgument : InterfaceArgument
  {
    public CallingXMLArgument InDataArg { get; set; }
    public CallingXMLArgument OutResultArg { get; set; }
    public object ExtensionContext { get; set; }
  }
}
