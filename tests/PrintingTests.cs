/*
 * Tests the functions that go through System.Printing: SETQUEUESETTINGS renaming and describing
 * the queue, and SETUSERSETTINGS merging a print ticket file into the queue's user ticket.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe.Tests
{
  public class PrintingTests : StartTest
  {
    [Fact]
    public void SetQueueSettingsRenamesTheQueueAndSkipsEmptyValues()
    {
      // Location comes twice, the second time empty; 3F must survive, so an empty value is skipped
      // rather than clearing the attribute.
      var result = Run("SETQUEUESETTINGS", "<PARAM><QUEUE>Office</QUEUE><PROPERTIES><PROPERTY name='Name'>Lobby</PROPERTY>"
        + "<PROPERTY name='Location'>3F</PROPERTY><PROPERTY name='Comment'>Duplex</PROPERTY><PROPERTY name='Location'></PROPERTY></PROPERTIES></PARAM>");

      Assert.Equal("SUCCESS", result.Element("RETURN").Value);
      var queue = Queue("Lobby");
      Assert.Equal("3F", (string)queue.Attribute("location"));
      Assert.Equal("Duplex", (string)queue.Attribute("comment"));
      // GETQPB succeeding on Lobby shows the rename reached the store under the new name.
      Assert.Equal("SUCCESS", Run("GETQPB", "<PARAM><PROPERTIES/></PARAM>", "Lobby").Element("RETURN").Value);
    }

    [Fact]
    public void SetUserSettingsMergesTheTicketIntoTheUserTicket()
    {
      // The file binds the keywords namespace to prefix k, while the stored ticket uses psk for
      // the same namespace.
      File.WriteAllText(Path.Combine(Dir, "pt.xml"), $@"<psf:PrintTicket xmlns:psf='{PSF}' xmlns:k='{PSK}' version='1'>
  <psf:Feature name='k:PageOutputColor'><psf:Option name='k:Monochrome'/></psf:Feature>
  <psf:Feature name='k:JobDuplexAllDocumentsContiguously'><psf:Option name='k:TwoSidedLongEdge'/></psf:Feature>
</psf:PrintTicket>");

      var result = Run("SETUSERSETTINGS", $"<PARAM><QUEUE>Office</QUEUE><PT>{Dir}/pt.xml</PT></PARAM>");

      Assert.Equal("SUCCESS", result.Element("RETURN").Value);
      var features = Queue().Element("UserPrintTicket").Elements().Single().Elements(XName.Get("Feature", PSF));
      // PageOutputColor is replaced in place though its prefix differs, PageMediaSize is kept, and
      // the new duplex feature is appended last.
      Assert.Equal(new[] { "psk:PageMediaSize=psk:ISOA4", "k:PageOutputColor=k:Monochrome", "k:JobDuplexAllDocumentsContiguously=k:TwoSidedLongEdge" },
        features.Select(f => f.Attribute("name").Value + "=" + f.Elements().Single().Attribute("name").Value));
    }
  }
}
