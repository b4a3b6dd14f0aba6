/*
 * Changes the print queue's name, location or comment from the input XML. After the same
 * queue-name check as the other operations, it opens the queue through System.Printing, assigns
 * each recognised non-empty property and commits all changes in one call. The result is RESULT XML
 * with RETURN SUCCESS, or with FAIL plus CODE and MESSAGE.
 */
using IXVEVO.SmartApp.UCDE.Win32.Exe;
using IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.Interface;
using Microsoft.Samples.Printing.PrinterExtension;
using Microsoft.Samples.Printing.PrinterExtension.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.Interface
{
  internal class UCDESetQueueSettings : IUCDEFunction
  {
    private SimpleLogger _Log = SimpleLogger.GetLogger("PSDr_Win32Exe");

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
          _Log.WriteLog($"[HPSUPD-Win32Exe.exe][SetQueueSettings] Queue name is different - input={param_queueName}, current={current_queueName}");
          throw new Exception("Queue name is different!");
        }

        List<XElement> properties = xml.Element("PARAM").Element("PROPERTIES").Elements().ToList();
        
        // The parameterless PrintServer is the local print server. The queue is opened by the
        // context's queue name with administrate access, which changing settings requires, and
        // both objects are disposed after Commit.
        using (var ps = new PrintServer())
        using (var printQueue = new PrintQueue(ps, context.Queue.Name, PrintSystemDesiredAccess.AdministratePrinter))
        {
          foreach (var p in properties)
          {
            string name = p.Attribute("name").Value;
            string value = p.Value;
            _Log.WriteLog($"[HPSUPD-Win32Exe.exe] [SetQueueSettings] - name : {name}, value : {value}");

            // Empty values are skipped, so this cannot clear a queue property.
            if (string.IsNullOrEmpty(value)) continue;

            // Names other than Name, Location and Comment are logged and then ignored.
            switch (name)
            {
              case "Name":
                printQueue.Name = value;
                break;
              case "Location":
                printQueue.Location = value;
                break;
              case "Comment":
                printQueue.Comment = value;
                break;
            }
          }

          // Assignments stay local to the PrintQueue object until Commit. An exception earlier in
          // the loop means nothing is written to the queue.
          printQueue.Commit();
        }
        
        var SetQueueSettingsResult = new XElement("RESULT");
        SetQueueSettingsResult.Add(new XElement("RETURN", "SUCCESS"));

        AggregationModel.SetString(OutArg.Name, SetQueueSettingsResult.ToString());
      }
      catch (Exception ex)
      {
        _Log.WriteLog($"[HPSUPD-Win32Exe.exe] An error occurred in SetQueueSettings : {ex.Message}");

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
