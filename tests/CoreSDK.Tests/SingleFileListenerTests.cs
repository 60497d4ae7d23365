/*
 * Each test writes entries through a new SingleFileListener on app.log in its own temp directory,
 * with header "Message", one retained copy and the format "{message}|{keyvalue(Exception
 * StackTrace)}", then compares the file text. The tests cover line output, flattening of line
 * breaks and tabs, and size rollover.
 */
using System.Diagnostics;
using System.IO;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;
using Xunit;
using Zensaro.Core.Logging.CustomListeners;

public class SingleFileListenerTests
{
    private readonly string _file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "app.log");

    private string Log(string logFileSize, bool useTabDelimitedFile, params object[] entries)
    {
        SingleFileListener listener = new SingleFileListener(_file) { Formatter = new TextFormatter("{message}|{keyvalue(Exception StackTrace)}"), UseTabDelimitedFile = useTabDelimitedFile };
        listener.Attributes["LogFileHeader"] = "Message";
        listener.Attributes["logFileSize"] = logFileSize;
        listener.Attributes["numberOfFilesToRetain"] = "1";
        foreach (object entry in entries)
        {
            // Strings are wrapped in a LogEntry, and other objects go in as they are, so 42 is
            // expected as plain "42" with no separator.
            listener.TraceData(new TraceEventCache(), "test", TraceEventType.Information, 0, entry is string message ? new LogEntry { Message = message } : entry);
        }
        return File.ReadAllText(_file);
    }

    [Fact]
    public void WritesHeaderThenOneLinePerEntry()
    {
        Assert.Equal("Message\nfirst|\n42\n", Log(null, true, "first", 42));
    }

    [Theory]
    [InlineData(true, "a b c d|x y")]
    [InlineData(false, "a\r\nb\tc\nd|x\ry")]
    public void ReplacesLineBreaksAndTabsOnlyInTabDelimitedFile(bool useTabDelimitedFile, string expected)
    {
        LogEntry entry = new LogEntry { Message = "a\r\nb\tc\nd" };
        entry.ExtendedProperties["Exception StackTrace"] = "x\ry";
        Assert.Equal("Message\n" + expected + "\n", Log(null, useTabDelimitedFile, entry));
    }

    [Fact]
    public void RollsOverPastLogFileSizeThatIsANumberKeepingNumberOfFilesToRetain()
    {
        Assert.Equal("Message\none|\ntwo|\n", Log("small", true, "one", "two"));
        File.Delete(_file);
        // With the limit 15, the header and "one|" make 13 bytes. Adding "two|" would make 18, so
        // the file rolls, and "three|" rolls it again. That leaves only "two" in app.1.log.
        Assert.Equal("Message\nthree|\n", Log("15", true, "one", "two", "three"));
        Assert.Equal("Message\ntwo|\n", File.ReadAllText(Path.ChangeExtension(_file, "1.log")));
        Assert.False(File.Exists(Path.ChangeExtension(_file, "2.log")));
    }
}
