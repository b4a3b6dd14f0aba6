// Stand-in for System.Printing, the managed API of the Windows print spooler: its print queues are those
// of the print-queue store of stubs/PrinterExtension. There are no device capabilities to validate a
// print ticket against, so a merge never reports a conflict.
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Samples.Printing.PrinterExtension;

namespace System.Printing
{
  /// <summary>
  /// Builds a PrintQueue from the store's queue element, with a blank PSF ticket when it has none,
  /// and writes name, location, comment and user ticket back only on Commit, keyed by the name last
  /// loaded or committed. The merge copies the delta's namespace declarations and top-level
  /// elements, replacing base elements of equal qualified name.
  /// </summary>
  public enum PrintSystemDesiredAccess { AdministratePrinter }

  public enum ConflictStatus { NoConflict, ConflictResolved }

  public class PrintServer : IDisposable
  {
    public void Dispose() { }
  }

  public class LocalPrintServer : PrintServer
  {
    public PrintQueue GetPrintQueue(string printQueueName)
    {
      return new PrintQueue(this, printQueueName, PrintSystemDesiredAccess.AdministratePrinter);
    }
  }

  public class PrintQueue : IDisposable
  {
    private static readonly XNamespace psf = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";
    private string _storeName;

    public PrintQueue(PrintServer printServer, string printQueueName, PrintSystemDesiredAccess desiredAccess)
    {
      var queue = PrinterStore.Queue(printQueueName);
      _storeName = Name = printQueueName;
      Location = (string)queue.Attribute("location");
      Comment = (string)queue.Attribute("comment");
      UserPrintTicket = new PrintTicket(queue.Element("UserPrintTicket")?.Elements().FirstOrDefault()
        ?? new XElement(psf + "PrintTicket", new XAttribute(XNamespace.Xmlns + "psf", psf), new XAttribute("version", "1")));
    }

    public string Name { get; set; }
    public string Location { get; set; }
    public string Comment { get; set; }
    public PrintTicket UserPrintTicket { get; set; }

    public ValidationResult MergeAndValidatePrintTicket(PrintTicket basePrintTicket, PrintTicket deltaPrintTicket)
    {
      var merged = new XElement(basePrintTicket.Xml);
      var delta = deltaPrintTicket.Xml;
      foreach (var ns in delta.Attributes().Where(a => a.IsNamespaceDeclaration && merged.Attribute(a.Name) == null))
        merged.Add(ns);
      foreach (var element in delta.Elements())
      {
        var same = merged.Elements(element.Name).FirstOrDefault(e => QualifiedName(e) == QualifiedName(element));
        if (same != null) same.ReplaceWith(element); else merged.Add(element);
      }
      return new ValidationResult { ValidatedPrintTicket = new PrintTicket(merged), ConflictStatus = ConflictStatus.NoConflict };
    }

    // the name attribute holds a qualified name: the same feature may stand under another prefix
    private static XName QualifiedName(XElement element)
    {
      string name = (string)element.Attribute("name") ?? "";
      int colon = name.IndexOf(':');
      if (colon < 0) return name;
      return (element.GetNamespaceOfPrefix(name.Substring(0, colon)) ?? XNamespace.None) + name.Substring(colon + 1);
    }

    public void Commit()
    {
      PrinterStore.Update(_storeName, queue =>
      {
        queue.SetAttributeValue("name", Name);
        queue.SetAttributeValue("location", Location);
        queue.SetAttributeValue("comment", Comment);
        queue.SetElementValue("UserPrintTicket", null);
        queue.Add(new XElement("UserPrintTicket", UserPrintTicket.Xml));
      });
      _storeName = Name;
    }

    public void Dispose() { }
  }

  public class PrintTicket
  {
    internal readonly XElement Xml;

    internal PrintTicket(XElement xml)
    {
      Xml = xml;
    }

    public PrintTicket(Stream xmlStream) : this(XElement.Load(xmlStream)) { }
  }

  public class ValidationResult
  {
    public PrintTicket ValidatedPrintTicket { get; internal set; }
    public ConflictStatus ConflictStatus { get; internal set; }
  }
}
