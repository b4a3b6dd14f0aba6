/*
 * Gives each test a fresh temp folder with a one-queue printers.xml, points PrinterStore at it
 * through PRINTER_STORE, and offers helpers that write a calling XML, call Program.Main with
 * console output captured, and read the store back. Parallel runs are off for the assembly, since
 * the environment variables, the console and AggregationModel are process-wide.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IXVEVO.SmartApp.UCDE.Win32.Exe.Tests
{
  // Runs the program's start on a calling XML, over a print-queue store of the test's own
  public abstract class StartTest
  {
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own GUID-named folder and
    /// store.
    /// </summary>
    protected readonly string Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    protected string Store => Path.Combine(Dir, "printers.xml");

    protected StartTest()
    {
      Directory.CreateDirectory(Dir);
      Environment.SetEnvironmentVariable("PRINTER_STORE", Store);
      // Office starts with a Color and an empty Empty queue property, a Stage driver at 61.2.10
      // and a user ticket with A4 and color, which the tests' expected values build on.
      File.WriteAllText(Store, @"<PRINTERS><QUEUE name=""Office"" location=""2F"" comment=""Mono"">
  <QueueProperties><PROPERTY name=""Color"">true</PROPERTY><PROPERTY name=""Empty""/></QueueProperties>
  <DriverProperties><PROPERTY name=""DriverStack"">Stage</PROPERTY><PROPERTY name=""DriverVersion"">61.2.10</PROPERTY></DriverProperties>
  <UserPrintTicket><psf:PrintTicket xmlns:psf=""" + PSF + @""" xmlns:psk=""" + PSK + @""" version=""1"">
    <psf:Feature name=""psk:PageMediaSize""><psf:Option name=""psk:ISOA4""/></psf:Feature>
    <psf:Feature name=""psk:PageOutputColor""><psf:Option name=""psk:Color""/></psf:Feature>
  </psf:PrintTicket></UserPrintTicket>
</QUEUE></PRINTERS>");
    }

    protected const string PSF = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";
    protected const string PSK = "http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords";

    // returns the exit code, with what the start wrote to standard output, or to standard error on failure
    protected int Start(string type, string param, out string output, string queue = "Office")
    {
      var calling = Path.Combine(Dir, "calling.xml");
      // Param is always the InData argument and Result the OutResult one, so what is printed is
      // what the function stored under Result.
      File.WriteAllText(calling, $@"<CALLING TYPE=""{type}"" QUEUE=""{queue}"">
  <ARGUMENT NAME=""Param"" TYPE=""InData"">{param}</ARGUMENT><ARGUMENT NAME=""Result"" TYPE=""OutResult""/></CALLING>");
      // Both streams go to one writer, so a failure's message lands in output; the finally block
      // restores them even if Main throws.
      TextWriter stdout = Console.Out, stderr = Console.Error, captured = new StringWriter();
      Console.SetOut(captured);
      Console.SetError(captured);
      try
      {
        int exitCode = Program.Main(new[] { calling });
        output = captured.ToString();
        return exitCode;
      }
      finally
      {
        Console.SetOut(stdout);
        Console.SetError(stderr);
      }
    }

    protected XElement Run(string type, string param, string queue = "Office")
    {
      // Run demands exit code 0 before parsing the printed result as XML.
      Assert.Equal(0, Start(type, param, out var output, queue));
      return XElement.Parse(output);
    }

    protected XElement Queue(string name = "Office")
    {
      // Reads the file directly; Single throws if the queue is absent or duplicated.
      return XDocument.Load(Store).Root.Elements("QUEUE").Single(q => (string)q.Attribute("name") == name);
    }

    protected string Property(string bag, string name, string queue = "Office")
    {
      // Gives null when the bag or property is missing; a present but empty property gives an
      // empty string.
      return Queue(queue).Element(bag)?.Elements("PROPERTY").SingleOrDefault(p => (string)p.Attribute("name") == name)?.Value;
    }
  }
}
