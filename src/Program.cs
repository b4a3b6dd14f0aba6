/*
 * Runs one calling XML end to end: loads the file named by the first argument, parses its TYPE,
 * gets the function from UCDEConcreteFactory, builds a PropertiesArgument from the ARGUMENT
 * elements and the QUEUE attribute, runs the function synchronously, then prints the string
 * AggregationModel holds under the out-result argument's name. Any exception prints only its
 * message to standard error and gives exit code 1; success gives 0.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.Concrete;
using IXVEVO.SmartApp.UCDE.Win32.Exe.ExtLib.Interface;
using Microsoft.Samples.Printing.PrinterExtension;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe
{
  public static class Program
  {
    // mono <exe> <calling XML file>: runs the calling type's function on the queue and prints its result
    public static int Main(string[] args)
    {
      try
      {
        var calling = XElement.Load(args[0]);
        // Enum.Parse throws on a name the enum lacks, such as PRINT, with a message that names the
        // value.
        var type = (CallingTypeEnum)Enum.Parse(typeof(CallingTypeEnum), (string)calling.Attribute("TYPE"));
        var function = new UCDEConcreteFactory().CreateUCDEFunction(type)
          ?? throw new Exception("No function for the calling type " + type);

        var arguments = calling.Elements("ARGUMENT").Select(a => new CallingXMLArgument
        {
          Name = (string)a.Attribute("NAME"),
          Type = (CallingXMLArgumentType)Enum.Parse(typeof(CallingXMLArgumentType), (string)a.Attribute("TYPE")),
          XmlDocument = a.Elements().FirstOrDefault()
        }).ToList();

        var argument = new PropertiesArgument
        {
          ArgumentType = type,
          InDataArg = arguments.First(a => a.Type == CallingXMLArgumentType.InData),
          OutResultArg = arguments.First(a => a.Type == CallingXMLArgumentType.OutResult),
          ExtensionContext = new PrinterExtensionContext((string)calling.Attribute("QUEUE"))
        };

        function.Run(argument).GetAwaiter().GetResult();
        // The function has to store its result under OutResultArg.Name; a null result prints an
        // empty line.
        Console.WriteLine(AggregationModel.GetString(argument.OutResultArg.Name));
        return 0;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine(ex.Message);
        return 1;
      }
    }
  }
}
