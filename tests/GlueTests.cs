/*
 * Tests the property functions through Program.Main over the Office queue: what each writes to the
 * store or returns in its result XML, the shared check that the QUEUE element names the context's
 * queue, and the one-line errors of a failed start.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace IXVEVO.SmartApp.UCDE.Win32.Exe.Tests
{
  public class GlueTests : StartTest
  {
    [Fact]
    public void SetUPBSetsUserProperties()
    {
      var result = Run("SETUPB", "<PARAM><QUEUE>Office</QUEUE><PROPERTIES><PROPERTY name='A'>1</PROPERTY><PROPERTY name='B'>two</PROPERTY></PROPERTIES></PARAM>");

      Assert.Equal("SUCCESS", result.Element("RETURN").Value);
      Assert.Equal("1", Property("UserProperties", "A"));
      Assert.Equal("two", Property("UserProperties", "B"));
    }

    [Fact]
    public void GetQPBReturnsTheQueuePropertiesThatHaveValues()
    {
      // No QUEUE element is given and the call still succeeds; Empty has no text and Missing no
      // element, so only Color comes back, along with the queue name.
      var result = Run("GETQPB", "<PARAM><PROPERTIES><PROPERTY name='Color'/><PROPERTY name='Empty'/><PROPERTY name='Missing'/></PROPERTIES></PARAM>");

      Assert.Equal("SUCCESS", result.Element("RETURN").Value);
      Assert.Equal("Office", result.Element("QUEUE").Value);
      Assert.Equal(new[] { "Color=true" }, result.Element("PROPERTIES").Elements().Select(p => p.Attribute("name").Value + "=" + p.Value));
    }

    [Fact]
    public void SetUPBWithFileStoresTheFilesContents()
    {
      File.WriteAllText(Path.Combine(Dir, "a.txt"), "first\nfile");
      File.WriteAllText(Path.Combine(Dir, "b.txt"), "<second/>");

      // Each property's text is a file path; the file's contents are stored as text, so
      // "<second/>" is kept as a string, not parsed.
      var result = Run("SETUPBWITHFILE", $"<PARAM><PROPERTIES><PROPERTY name='A'>{Dir}/a.txt</PROPERTY><PROPERTY name='B'>{Dir}/b.txt</PROPERTY></PROPERTIES></PARAM>");

      Assert.Equal("SUCCESS", result.Element("RETURN").Value);
      Assert.Equal("first\nfile", Property("UserProperties", "A"));
      Assert.Equal("<second/>", Property("UserProperties", "B"));
    }

    [Theory]
    [InlineData("SETUPB")]
    [InlineData("GETQPB")]
    [InlineData("SETUPBWITHFILE")]
    [InlineData("SETQUEUESETTINGS")]
    [InlineData("SETUSERSETTINGS")]
    [InlineData("FFUPDATE")]
    public void EveryFunctionFailsOnAnotherQueueName(string type)
    {
      string before = File.ReadAllText(Store);

      // The parameters name Other while the calling XML names Office; every type must answer FAIL
      // with that message and leave the store unchanged. pt.xml is never written, so the check has
      // to come before the ticket file is read.
      var result = Run(type, $"<PARAM><QUEUE>Other</QUEUE><PT>{Dir}/pt.xml</PT><PROPERTIES><PROPERTY name='Name'>X</PROPERTY></PROPERTIES></PARAM>");

      Assert.Equal("FAIL", result.Element("RETURN").Value);
      Assert.Equal("Queue name is different!", result.Element("MESSAGE").Value);
      Assert.Equal(before, File.ReadAllText(Store));
    }

    [Theory]
    [InlineData("GETUPB", "Office", "No function for the calling type GETUPB")]
    [InlineData("PRINT", "Office", "PRINT")]
    [InlineData("GETQPB", "Lobby", "Print queue not found: Lobby")]
    public void StartRefusesWhatItCannotRun(string type, string queue, string error)
    {
      // Start returns the exit code instead of asserting 0; each failure must print exactly one
      // line: no function for GETUPB, Enum.Parse's error for PRINT, the missing-queue error for
      // Lobby.
      Assert.Equal(1, Start(type, "<PARAM/>", out var output, queue));
      Assert.Contains(error, output.Trim());
      Assert.Single(output.Trim().Split('\n'));
    }
  }
}
