/*
 * Logs each command-line argument after the first as an Information entry, through a
 * SingleFileListener on the file named by the first argument, with the bare message as text.
 */
#:project ../src/CoreSDK
using System.Diagnostics;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;
using Zensaro.Core.Logging.CustomListeners;

SingleFileListener listener = new SingleFileListener(args[0]) { Formatter = new TextFormatter("{message}") };
listener.Attributes["LogFileHeader"] = "Message";
listener.Attributes["logFileSize"] = "1024";
listener.Attributes["numberOfFilesToRetain"] = "2";
foreach (string message in args[1..])
{
    listener.TraceData(new TraceEventCache(), "example", TraceEventType.Information, 0, new LogEntry { Message = message });
}
