/*
 * Fetches every feature flag of the smart-driver project from the driver's own stack and applies
 * the JSON-object flags to this printer. Each object flag is compared with the copy cached in the
 * registry. On first sight or a structural change, UpdateData writes the flag's key and value into
 * the user or queue property bag, and then the cache is refreshed. The outcome goes to the output
 * argument as RESULT XML, with RETURN SUCCESS, or with RETURN FAIL plus CODE and MESSAGE.
 */
using IXVEVO.SmartApp.UCDE.Win32.Exe;
using IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.Concrete.Functions;
using IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.FFlag;
using IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.FFlag.Def;
using IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.FFlag.Features;
using LaunchDarkly.Sdk;
using Microsoft.Samples.Printing.PrinterExtension;
using Microsoft.Samples.Printing.PrinterExtension.Types;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.Interface
{
  internal class UCDEFFUpdate : IUCDEFunction
  {
    SimpleLogger _Log = SimpleLogger.GetLogger("PSDr_Win32Exe");

    public async Task Run(InterfaceArgument argument)
    {
      var propertiesArgument = argument as PropertiesArgument;
      var InArg = propertiesArgument.InDataArg;
      var OutArg = propertiesArgument.OutResultArg;
      var context = propertiesArgument.ExtensionContext as PrinterExtensionContext;

      try
      {
        var xml = XDocument.Parse(InArg.XmlDocument.ToString());
        string param_queueName = xml.Element("PARAM")?.Element("QUEUE")?.Value;
        string current_queueName = context.Queue.Name;

        // A missing or empty QUEUE element skips the check. Otherwise the comparison is ordinal
        // and case-sensitive, so "Printer A" against "printer a" throws and yields FAIL.
        if (!string.IsNullOrEmpty(param_queueName) && !string.Equals(param_queueName, current_queueName))
        {
          throw new Exception("Queue name is different!");
        }
        STACK_INFO stack = FFFunctions.getDriverStack(context);
        string driverVersion = FFFunctions.getDriverVersion(context);

        FeatureFlag ff = new FeatureFlag(PROJECT_INFO.SMART_DRIVER, stack);
        var result = await ff.GetAllFeatures();

        _Log.WriteLog("[HPSUPD-Win32Exe.exe] FFUpdate propertiesArgument.ArgumentType : " + propertiesArgument.ArgumentType);

        // Only object-typed flags are handled; boolean, string and number flags are ignored. Each
        // flag has its own try, so one bad flag is logged and the rest still run.
        result.Where(x => x.type == LdValueType.Object).ToList().ForEach(delegate (FlagInfo item)
        {
          _Log.WriteLog("[HPSUPD-Win32Exe.exe] FFUpdate > FlagData : " + item.value + " > dataType" + item.type);
          // GetValue returns null when the registry key is absent, and IsNullOrEmpty treats that
          // like an empty cache entry.
          string cachedFlagInfoFromRegistry = (string)Registry.GetValue(REGISTRY_PATH.keyName, item.name, "");
          try
          {
            if (string.IsNullOrEmpty(cachedFlagInfoFromRegistry))
            {
              if (!string.IsNullOrEmpty(item.value))
              {
                _Log.WriteLog("[HPSUPD-Win32Exe.exe] FFUpdate > UpdateData initial");
                FlagData flagData = JsonConvert.DeserializeObject<FlagData>(item.value);
                UpdateData(propertiesArgument, item, flagData, driverVersion);
                // The cache is written only after UpdateData returns, so an exception leaves it
                // unchanged and the flag is handled again next run. It is written even when
                // UpdateData skipped the flag for its step or version.
                Registry.SetValue(REGISTRY_PATH.keyName, item.name, item.value);
              }
            }
            else
            {
              if (!string.IsNullOrEmpty(item.value))
              {
                FlagData data = JsonConvert.DeserializeObject<FlagData>(item.value);
                if (isChangedData(item.value, cachedFlagInfoFromRegistry))
                {
                  _Log.WriteLog("[HPSUPD-Win32Exe.exe] FFUpdate > UpdateData by data changed");
                  UpdateData(propertiesArgument, item, data, driverVersion);
                  Registry.SetValue(REGISTRY_PATH.keyName, item.name, item.value);
                }
              }
              //clear
              else
              {
                // A flag whose value is now empty only overwrites the cached JSON; properties set
                // earlier from it keep their values.
                Registry.SetValue(REGISTRY_PATH.keyName, item.name, item.value);
                _Log.WriteLog("[HPSUPD-Win32Exe.exe] FFUpdate > clear DataValue");
              }
            }

          }
          catch (Exception ex)
          {
            _Log.WriteLog("[HPSUPD-Win32Exe.exe] An error occurred FFUpdate loop: " + ex.Message);
          }
        });

        var FFUpdateResult = new XElement("RESULT");
        FFUpdateResult.Add(new XElement("RETURN", "SUCCESS"));

        // SUCCESS is reported even when individual flags failed in the loop; those failures appear
        // only in the log.
        AggregationModel.SetString(OutArg.Name, FFUpdateResult.ToString());
      }
      catch (Exception ex)
      {
        _Log.WriteLog("[HPSUPD-Win32Exe.exe] An error occurred FFUpdate : " + ex.Message);

        var error = new XElement("RESULT");
        error.Add(new XElement("RETURN", "FAIL"));
        // ToString("X") prints the two's-complement bits of a negative HResult, so -2146233088
        // becomes 0x80131500.
        string hr = "0x" + ex.HResult.ToString("X");
        error.Add(new XElement("CODE", hr));
        error.Add(new XElement("MESSAGE", ex.Message));

        AggregationModel.SetString(OutArg.Name, error.ToString());
      }
    }

    /// <summary>
    /// Applies one payload only when at least one applicable_step is Always or Change-Model and the
    /// driver version lies in the payload's range. A null payload, a null step list or steps that
    /// are only Installation apply nothing.
    /// </summary>
    private void UpdateData(PropertiesArgument propertiesArgument, FlagInfo item, FlagData data, string driverVersion)
    {
      var context = propertiesArgument.ExtensionContext as PrinterExtensionContext;
      var queueProperties = context.Queue.GetProperties();

      bool isRunnable = false;

      if (data == null)
      {
        return;
      }

      if (item.type == LdValueType.Object)
      {
        data.applicable_step?.ForEach(delegate (string step)
        {
          switch (step)
          {
            case APPLICATION_STEP.INSTALLATION:
              break;
            case APPLICATION_STEP.ALWAYS:
            case APPLICATION_STEP.CHANGE_MODEL:
              isRunnable = true;
              break;
          }
        });

        bool isApplicableVersion = FFFunctions.isDriverVersionBetween(data.applicable_version_from, data.applicable_version_to, driverVersion);
        if (isRunnable && isApplicableVersion)
        {
          // UPB writes to the user property bag and QPB to the queue property bag; Ticket and any
          // other category change nothing.
          switch (data.category)
          {
            case CATEGORY.UPB:
              context.UserProperties.SetString(data.key, data.value);
              break;
            case CATEGORY.QPB:
              queueProperties.SetString(data.key, data.value);
              break;
            case CATEGORY.TICKET:
              break;
            default:
              break;
          }
        }
      }
    }

    /// <summary>
    /// Compares parsed JSON, not text, so {"a":1,"b":2} and { "b": 2, "a": 1 } count as unchanged.
    /// Either string failing to parse throws.
    /// </summary>
    bool isChangedData(string data, string cachedData)
    {
      return !JToken.DeepEquals(JObject.Parse(data), JObject.Parse(cachedData));
    }
  }
}
