/*
 * One fetched flag: its key, its value as JSON text and that value's type.
 */
using LaunchDarkly.Sdk;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.FFlag.Features
{
  public class FlagInfo
  {
    public string name;
    public string value;
    public LdValueType type;
  }
}
