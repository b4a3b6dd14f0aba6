/*
 * Merges a print-ticket file into the queue's user default print ticket. It opens the queue on the
 * local print server, checks the queue name and reads the ticket file named by PARAM/PT. The queue
 * then merges that ticket over the current user ticket and validates the result, which is stored
 * and committed. The result is RESULT XML with RETURN SUCCESS, or with FAIL plus CODE and MESSAGE.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.Samples.Printing.PrinterExtension;
using Microsoft.Samples.Printing.PrinterExtension.Types;
using System.Printing;
using System.Xml;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.Interface
{
  internal class UCDESetUserSettings : IUCDEFunction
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
        // The queue is opened before the name check; on a mismatch the using blocks still dispose
        // it.
        using (LocalPrintServer ps = new LocalPrintServer())
        using (PrintQueue pq = ps.GetPrintQueue(context.Queue.Name))
        {
          PrintTicket source = pq.UserPrintTicket;

          XmlDocument targetXML = new XmlDocument();

          var xml = XDocument.Parse(InArg.XmlDocument.ToString());

          string param_queueName = xml.Element("PARAM")?.Element("QUEUE")?.Value;
          string current_queueName = context.Queue.Name;

          if (!string.IsNullOrEmpty(param_queueName) && !string.Equals(param_queueName, current_queueName))
          {
            _Log.WriteLog($"[HPSUPD-Win32Exe.exe][SetUserSettings] Queue name is different - input={param_queueName}, current={current_queueName}");
            throw new Exception("Queue name is different!");
          }

          // PARAM/PT holds a file path, not ticket XML. A missing element or an unreadable file
          // throws and gives FAIL.
          string ptXml = File.ReadAllText(xml.Element("PARAM").Element("PT").Value);

          targetXML.LoadXml(ptXml);
          MemoryStream xmlStream = new MemoryStream();
          targetXML.Save(xmlStream);
          xmlStream.Flush();
          // The position must go back to 0 because Save leaves the stream at its end, and the
          // PrintTicket constructor reads from the current position.
          xmlStream.Position = 0;

          PrintTicket targetPT = new PrintTicket(xmlStream);

          // Settings in targetPT override those in source, and the merged ticket is then validated
          // for the device.
          ValidationResult result = pq.MergeAndValidatePrintTicket(source, targetPT);
          string conflictText = "NoConflict";
          // Any status other than ConflictResolved is logged as NoConflict.
          if (result.ConflictStatus == ConflictStatus.ConflictResolved) conflictText = "ConflictResolved";
          _Log.WriteLog("MergeAndValidatePrintTicket result, ConflictStatus: " + conflictText);
          pq.UserPrintTicket = result.ValidatedPrintTicket;

          pq.Commit();
        }

        var SetUserSettingsResult = new XElement("RESULT");
        SetUserSettingsResult.Add(new XElement("RETURN", "SUCCESS"));

        AggregationModel.SetString(OutArg.Name, SetUserSettingsResult.ToString());
      }
      catch (Exception ex)
      {
        _Log.WriteLog("[HPSUPD-Win32Exe.exe] An error occurred in SetUserSettings : " + ex.Message);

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
