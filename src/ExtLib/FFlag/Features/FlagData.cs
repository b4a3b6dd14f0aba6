/*
 * Holds the fields of the JSON object that the tests give as a flag's value, including an optional
 * version range.
 */
using System.Collections.Generic;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.FFlag.Features
{
  public class FlagData
  {
    public string category;
    public string key;
    public string value;
    public List<string> applicable_step;
    public string applicable_version_from;
    public string applicable_version_to;
  }
}
