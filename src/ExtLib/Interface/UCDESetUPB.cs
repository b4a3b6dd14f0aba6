/*
 * Writes each PROPERTY in the input XML into the user property bag of the printer extension
 * context, using the element's text as the value. The queue name is checked first, and properties
 * are then written in document order. The result is RESULT XML with RETURN SUCCESS, or with FAIL
 * plus CODE and MESSAGE.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.Samples.Printing.PrinterExtension;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.Interface
{
  internal class UCDESetUPB : IUCDEFunction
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

        if (!string.IsNullOrEmpty(param_queueName) && !string.Equals(param_queueName, current_queueName))
        {
          _Log.WriteLog($"[HPSUPD-Win32Exe.exe][SetUPB] Queue name is different - input={param_queueName}, current={current_queueName}");
          throw new Exception("Queue name is different!");
        }

        // There is no per-property try. A missing name attribute throws and stops the loop, but
        // properties already written keep their new values.
        foreach (var p in xml.Element("PARAM").Element("PROPERTIES").Elements().ToList())
        {
          string name = p.Attribute("name").Value;
          string value = p.Value;

          _Log.WriteLog($"[HPSUPD-Win32Exe.exe] [SetUPB] - name : {name}, value : {value}, valueLength : {value?.Length}");

          // Unlike SetQueueSettings, empty values are written as well, so an empty element stores
          // an empty string.
          context.UserProperties.SetString(name, value);
        }

        var SetUPBResult = new XElement("RESULT");
        SetUPBResult.Add(new XElement("RETURN", "SUCCESS"));

        AggregationModel.SetString(OutArg.Name, SetUPBResult.ToString());
      }
      catch (Exception ex)
      {
        _Log.WriteLog("[HPSUPD-Win32Exe.exe] An error occurred in SetUPB : " + ex.Message);

        var error = new XElement("RESULT");
        error.Add(new XElement("RETURN", "FAIL"));
        string hr = "0x" + ex.HResult.ToString("X");
        error.Add(new XElement("CODE", hr));
        error.Add(new XElement("MESSAGE", ex.Message));

        AggregationModel.SetString(OutArg.Name, error.ToString());
      }
    }
  }
}
