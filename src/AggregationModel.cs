/*
 * Keeps named string results in one process-wide dictionary: SetString overwrites any earlier
 * value under a name, and GetString gives null for a name never set.
 */
using System.Collections.Generic;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe
{
  public static class AggregationModel
  {
    private static readonly Dictionary<string, string> _values = new Dictionary<string, string>();

    public static void SetString(string name, string value)
    {
      _values[name] = value;
    }

    public static string GetString(string name)
    {
      return _values.TryGetValue(name, out var value) ? value : null;
    }
  }
}
