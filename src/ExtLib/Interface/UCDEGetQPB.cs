/*
 * Reads the queue property-bag values named in the input XML and returns them as XML. Each child
 * of PARAM/PROPERTIES carries a name attribute, which is looked up in the queue's properties. Only
 * non-empty values are copied, as PROPERTY elements, under a RESULT that also holds RETURN SUCCESS
 * and the current queue name. A failure outside the per-property loop replaces all of this with a
 * FAIL result that carries CODE and MESSAGE.
 */
using IXVEVO.SmartApp.UCDE.Win32.Exe;
using IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.Interface;
using Microsoft.Samples.Printing.PrinterExtension;
using Microsoft.Samples.Printing.PrinterExtension.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.Interface
{
  internal class UCDEGetQPB : IUCDEFunction
  {
    private SimpleLogger _Log = SimpleLogger.GetLogger("PSDr_Win32Exe");
    public async Task Run(InterfaceArgument argument)
    {
      var propertiesArgument = argument as PropertiesArgument;
      var InArg = propertiesArgument.InDataArg;
      var OutArg = propertiesArgument.OutResultArg;
      var context = propertiesArgument.ExtensionContext as PrinterExtensionContext;
      // This runs before the try, so an exception here faults the returned task and no FAIL result
      // is written.
      var printerProperties = context.Queue.GetProperties();

      try
      {
        var xml = XDocument.Parse(InArg.XmlDocument.ToString());
        // A missing PARAM or PROPERTIES throws and gives FAIL; an empty PROPERTIES gives an empty
        // result list.
        var properties = xml.Element("PARAM").Element("PROPERTIES").Elements().ToList();

        string param_queueName = xml.Element("PARAM")?.Element("QUEUE")?.Value;
        string current_queueName = context.Queue.Name;

        XElement GetQPBResult = new XElement("RESULT");
        GetQPBResult.Add(new XElement("RETURN", "SUCCESS"));
        GetQPBResult.Add(new XElement("QUEUE", current_queueName));

        XElement resultProperties = new XElement("PROPERTIES");

        if (!string.IsNullOrEmpty(param_queueName) && !string.Equals(param_queueName, current_queueName))
        {
          _Log.WriteLog($"[HPSUPD-Win32Exe.exe][GetQPB] Queue name is different - input={param_queueName}, current={current_queueName}");
          throw new Exception("Queue name is different!");
        }

        //get value
        foreach (var p in properties)
        {
          // A per-property error, such as a missing name attribute, is logged and that property is
          // left out of the result.
          try
          {
            string key = p.Attribute("name").Value;
            var value = printerProperties.GetString(key);
            _Log.WriteLog($"[HPSUPD-Win32Exe.exe] [GetQPB] - name : {key}, value : {value}");

            // Empty or null values are omitted, so a name that is asked for may be absent from the
            // reply.
            if (!string.IsNullOrEmpty(value))
            {
              resultProperties.Add(new XElement("PROPERTY", new XAttribute("name", key), value));
            }
          }
          catch (Exception ex)
          {
            _Log.WriteLog("[HPSUPD-Win32Exe.exe] An error occurred in GetQPB loop : " + ex.Message);
          }
        }

        GetQPBResult.Add(resultProperties);

        AggregationModel.SetString(OutArg.Name, GetQPBResult.ToString());
      }
      catch (Exception ex)
      {
        _Log.WriteLog("[HPSUPD-Win32Exe.exe] An error occurred in GetQPB : " + ex.Message);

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
