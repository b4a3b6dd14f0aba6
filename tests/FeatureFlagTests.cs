/*
 * Tests FFUPDATE and the FFFunctions helpers against a flags file that the LaunchDarkly client
 * here reads through LAUNCHDARKLY_FLAGS. The store's Office queue has a Stage driver at version
 * 61.2.10, so only flags of the stg environment are expected to apply, and of those only ones
 * whose step and version range fit.
 */
using System;
using System.IO;
using IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.Concrete.Functions;
using IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.FFlag.Def;
using Microsoft.Samples.Printing.PrinterExtension;
using Microsoft.Win32;
using Xunit;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe.Tests
{
  public class FeatureFlagTests : StartTest
  {
    public FeatureFlagTests()
    {
      // Clears this registry key, so nothing stored under it by an earlier test carries over;
      // false makes a missing key no error.
      Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\IXVEVO\IXVEVO Smart Printing\FeatureFlag", false);
      Environment.SetEnvironmentVariable("LAUNCHDARKLY_FLAGS", Path.Combine(Dir, "flags.json"));
    }

    // writes the flags of the smartdriver project's stg environment, the one of the queue's Stage driver
    private void Flags(string stg, string pro = "")
    {
      // Single quotes are accepted by Newtonsoft's JObject.Parse; pro holds flags of another
      // environment, which must not be applied.
      File.WriteAllText(Path.Combine(Dir, "flags.json"), $"{{ 'smartdriver': {{ 'stg': {{ {stg} }}, 'pro': {{ {pro} }} }} }}");
    }

    private static string Flag(string name, string category, string key, string value, string step, string from = "", string to = "")
    {
      // Each flag ends with a comma, so several flags join by plain concatenation.
      return $"'{name}': {{ 'category': '{category}', 'key': '{key}', 'value': '{value}', 'applicable_step': ['{step}'], "
        + $"'applicable_version_from': '{from}', 'applicable_version_to': '{to}' }},";
    }

    [Fact]
    public void FFUpdateAppliesTheFlagsThatFitTheDriver()
    {
      // Traced with driver 61.2.10: upb's range 61.0 to 61.10 holds it, since 2 is below 10 by
      // number; old's upper bound 60 does not; install's step Installation is not expected to
      // apply; "text" has a plain string value and must not make the update fail; prod sits in
      // pro.
      Flags(Flag("upb", "UPB", "Sync", "On", "Always", "61.0", "61.10") + Flag("qpb", "QPB", "Delivery", "Cloud", "Change-Model")
        + Flag("old", "UPB", "Old", "x", "Always", "", "60") + Flag("install", "UPB", "Install", "x", "Installation") + "'text': 'plain'",
        Flag("prod", "UPB", "Prod", "x", "Always"));

      var result = Run("FFUPDATE", "<PARAM><QUEUE>Office</QUEUE></PARAM>");

      Assert.Equal("SUCCESS", result.Element("RETURN").Value);
      // Category UPB is expected in UserProperties and QPB in QueueProperties.
      Assert.Equal("On", Property("UserProperties", "Sync"));
      Assert.Equal("Cloud", Property("QueueProperties", "Delivery"));
      Assert.Null(Property("UserProperties", "Old"));
      Assert.Null(Property("UserProperties", "Install"));
      Assert.Null(Property("UserProperties", "Prod"));
    }

    [Fact]
    public void FFUpdateReappliesAFlagOnlyWhenItChanges()
    {
      Flags(Flag("upb", "UPB", "Sync", "On", "Always"));
      Run("FFUPDATE", "<PARAM/>");
      // SETUPB overwrites Sync by hand; the next update with an unchanged flag value must keep the
      // hand-set value, and only a changed value is written again.
      Run("SETUPB", "<PARAM><PROPERTIES><PROPERTY name='Sync'>Mine</PROPERTY></PROPERTIES></PARAM>");

      Run("FFUPDATE", "<PARAM/>");
      Assert.Equal("Mine", Property("UserProperties", "Sync"));

      Flags(Flag("upb", "UPB", "Sync", "Off", "Always"));
      Run("FFUPDATE", "<PARAM/>");
      Assert.Equal("Off", Property("UserProperties", "Sync"));
    }

    [Fact]
    public void DriverVersionIsComparedByNumberWithBothEndsIncluded()
    {
      // Each case runs through compareVersion: 3 is above 2.0 because parts compare as numbers,
      // 10.0.1 passes 10.0 at its third part, 9.9 is below 9.10, and null or empty bounds are
      // open.
      Assert.True(FFFunctions.isDriverVersionBetween("9.0", "10.0", "9.5"));
      Assert.True(FFFunctions.isDriverVersionBetween("2.0", "10.0", "3"));
      Assert.False(FFFunctions.isDriverVersionBetween("9.0", "10.0", "10.0.1"));
      Assert.False(FFFunctions.isDriverVersionBetween("9.10", "", "9.9"));
      Assert.True(FFFunctions.isDriverVersionBetween("9.0", "10.0", "9.0"));
      Assert.True(FFFunctions.isDriverVersionBetween("9.0", "10", "10.0.0"));
      Assert.True(FFFunctions.isDriverVersionBetween("", "", "1.2"));
      Assert.True(FFFunctions.isDriverVersionBetween(null, "1.3", "1.2"));
    }

    [Fact]
    public void DriverStackMapsToTheStack()
    {
      var context = new PrinterExtensionContext("Office");
      // "dev" maps to PROD, as the match is exact and there is no case for it.
      foreach (var (name, stack) in new[] { ("Pie", STACK_INFO.PIE), ("Stage", STACK_INFO.STAGE), ("Prod", STACK_INFO.PROD), ("dev", STACK_INFO.PROD) })
      {
        context.DriverProperties.SetString(FFFunctions.DRIVER_STACK, name);
        Assert.Equal(stack, FFFunctions.getDriverStack(context));
      }
    }
  }
}
