/*
 * Carries one ARGUMENT of the calling XML: its name, its type and its first child element.
 */
using System.Xml.Linq;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe
{
  public class CallingXMLArgument
  {
    public string Name { get; set; }
    public CallingXMLArgumentType Type { get; set; }
    public XElement XmlDocument { get; set; }
  }
}
