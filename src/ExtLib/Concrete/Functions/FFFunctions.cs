/*
 * Reads the driver's stack and version from the queue's driver property bag and tests a version
 * against an optional range. getDriverStack turns the stored stack name into a STACK_INFO, and
 * isDriverVersionBetween compares dotted versions by number through compareVersion.
 */
using System;
using System.Linq;
using IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.FFlag.Def;
using Microsoft.Samples.Printing.PrinterExtension;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.Concrete.Functions
{
  public static class FFFunctions
  {
    public const string DRIVER_STACK = "DriverStack";
    public const string DRIVER_VERSION = "DriverVersion";

    public static STACK_INFO getDriverStack(PrinterExtensionContext context)
    {
      // The stored name must match a case exactly; any other name, such as "dev", and a missing
      // property (null) both fall to PROD.
      switch (context.DriverProperties.GetString(DRIVER_STACK))
      {
        case DRIVER_STACK_NAME.PIE: return STACK_INFO.PIE;
        case DRIVER_STACK_NAME.STAGE: return STACK_INFO.STAGE;
        default: return STACK_INFO.PROD;
      }
    }

    public static string getDriverVersion(PrinterExtensionContext context)
    {
      return context.DriverProperties.GetString(DRIVER_VERSION);
    }

    // an empty bound is open; both ends are included
    public static bool isDriverVersionBetween(string from, string to, string version)
    {
      // Example: from "9.0", to "10", version "10.0.0" is in, since the missing parts of "10"
      // count as 0 and both ends are included.
      return (string.IsNullOrEmpty(from) || compareVersion(from, version) <= 0)
        && (string.IsNullOrEmpty(to) || compareVersion(version, to) <= 0);
    }

    // compares dotted version numbers part by part, a missing part counting as 0
    private static int compareVersion(string a, string b)
    {
      // A part that is not a whole number, an empty version among them, makes int.Parse throw.
      var x = a.Split('.').Select(int.Parse).ToArray();
      var y = b.Split('.').Select(int.Parse).ToArray();
      for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
      {
        // Example: "9.10" against "9.9" compares 9 with 9, then 10 with 9, so "9.10" is the later
        // one, unlike a plain string compare.
        int diff = (i < x.Length ? x[i] : 0).CompareTo(i < y.Length ? y[i] : 0);
        if (diff != 0) return diff;
      }
      return 0;
    }
  }
}
