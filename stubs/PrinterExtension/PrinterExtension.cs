// Stand-in for Microsoft.Samples.Printing.PrinterExtension, the Windows printer extension framework
// over COM, and for the print spooler behind it: the print queues live in one XML file, at the path in
// PRINTER_STORE (default printers.xml in the current folder). PrinterStore is its one reader and writer.
using System;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace Microsoft.Samples.Printing.PrinterExtension.Types
{
  /// <summary>
  /// Keeps each queue's property bags as PROPERTY elements under a bag-named element of the queue
  /// in the store file; every get reloads the file, and every set loads, changes and saves the
  /// whole file, adding the bag and property when missing.
  /// </summary>
  public interface IPrinterPropertyBag
  {
    string GetString(string name);
    void SetString(string name, string value);
  }
}

namespace Microsoft.Samples.Printing.PrinterExtension
{
  internal static class PrinterStore
  {
    private static string StorePath => Environment.GetEnvironmentVariable("PRINTER_STORE") ?? "printers.xml";

    public static XElement Queue(XDocument store, string name)
    {
      return store.Root.Elements("QUEUE").FirstOrDefault(q => (string)q.Attribute("name") == name)
        ?? throw new Exception("Print queue not found: " + name);
    }

    public static XElement Queue(string name)
    {
      return Queue(XDocument.Load(StorePath), name);
    }

    public static void Update(string name, Action<XElement> change)
    {
      var store = XDocument.Load(StorePath);
      change(Queue(store, name));
      store.Save(StorePath);
    }
  }

  public class PrinterPropertyBag : IPrinterPropertyBag
  {
    private readonly string _queueName;
    private readonly string _bagName;

    internal PrinterPropertyBag(string queueName, PrintPropertyBagType bagType)
    {
      _queueName = queueName;
      _bagName = bagType.ToString();
    }

    private XElement Property(XElement queue, string name)
    {
      return queue.Element(_bagName)?.Elements("PROPERTY").FirstOrDefault(p => (string)p.Attribute("name") == name);
    }

    public string GetString(string name)
    {
      return Property(PrinterStore.Queue(_queueName), name)?.Value;
    }

    public void SetString(string name, string value)
    {
      PrinterStore.Update(_queueName, queue =>
      {
        var property = Property(queue, name);
        if (property == null)
        {
          if (queue.Element(_bagName) == null) queue.Add(new XElement(_bagName));
          queue.Element(_bagName).Add(property = new XElement("PROPERTY", new XAttribute("name", name)));
        }
        property.Value = value;
      });
    }
  }

  public class PrinterQueue
  {
    internal PrinterQueue(string name)
    {
      Name = name;
    }

    public string Name { get; }

    public IPrinterPropertyBag GetProperties()
    {
      return new PrinterPropertyBag(Name, PrintPropertyBagType.QueueProperties);
    }
  }

  public class PrinterExtensionContext
  {
    public PrinterExtensionContext(string queueName)
    {
      PrinterStore.Queue(queueName); // throws when the store lacks the queue
      Queue = new PrinterQueue(queueName);
      UserProperties = new PrinterPropertyBag(queueName, PrintPropertyBagType.UserProperties);
      DriverProperties = new PrinterPropertyBag(queueName, PrintPropertyBagType.DriverProperties);
    }

    public PrinterQueue Queue { get; }
    public PrinterPropertyBag UserProperties { get; }
    public PrinterPropertyBag DriverProperties { get; }
  }
}
