/*
 * Writes Enterprise Library log output to one file through a SingleFileLoggerBase built from the
 * listener's init data. On the first TraceData call, optional configuration attributes for the
 * header, maximum size and number of retained files are copied onto that logger. For a LogEntry
 * with a formatter, tab-delimited mode first flattens line breaks and tabs in the message and the
 * exception stack trace. Any other data is written with ToString. Write and WriteLine both forward
 * text to the same logger.
 */
using System.Diagnostics;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners;
using Zensaro.Core.Logging.Base;
using System;

namespace Zensaro.Core.Logging.CustomListeners
{
    [ConfigurationElementType(typeof (CustomTraceListenerData))]
    public class SingleFileListener : CustomTraceListener
    {
        private SingleFileLoggerBase _singleFileLoggerBase;
        /// <summary>
        /// Makes the attribute copy run once; later trace calls skip it.
        /// </summary>
        private bool _configurationAttributesApplied = false;
        private bool _useTabDelimitedFile = true;
        public SingleFileListener(string InitializeData)
        {
            _singleFileLoggerBase = new SingleFileLoggerBase(InitializeData);
        }
        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
        {
            // Only TraceData applies the attributes, so direct Write or WriteLine calls before any
            // trace use the logger's own defaults.
            ApplyConfigurationAttributes();
            LogEntry logEntry = data as LogEntry;
            if (logEntry != null && Formatter != null)
            {
                // The replacement edits the passed LogEntry in place, so its Message and extended
                // property stay changed after formatting.
                if (_useTabDelimitedFile)
                {
                    if (SingleFileLoggerBase.HasLineBreaksOrTabs(logEntry.Message))
                    {
                        logEntry.Message = SingleFileLoggerBase.ReplaceLineBreaksAndTabs(logEntry.Message);
                    }
                    //Exception StackTrace
                    string exceptionStackTraceKey = "Exception StackTrace";
                    // Only string values are rewritten; a non-string value under this key passes
                    // through untouched.
                    if (logEntry.ExtendedProperties.ContainsKey(exceptionStackTraceKey))
                    {
                        string currValue = logEntry.ExtendedProperties[exceptionStackTraceKey] as string;
                        if (currValue != null && SingleFileLoggerBase.HasLineBreaksOrTabs(currValue))
                        {
                            logEntry.ExtendedProperties[exceptionStackTraceKey] = SingleFileLoggerBase.ReplaceLineBreaksAndTabs(currValue);
                        }
                    }
                }
                WriteLine(Formatter.Format(logEntry));
            }
            else
            {
                WriteLine(data.ToString());
            }
        }

        public override void Write(string message)
        {
            _singleFileLoggerBase.Write(message);
        }

        public override void WriteLine(string message)
        {
            // The newline is appended before the call, so the logger receives one string per
            // entry.
            _singleFileLoggerBase.Write(message + Environment.NewLine);
        }

        private void ApplyConfigurationAttributes()
        {
            if (!_configurationAttributesApplied)
            {
                // The header is set only when the formatter is a TextFormatter; a missing
                // LogFileHeader attribute passes null.
                TextFormatter textFormatter = Formatter as TextFormatter;
                if (textFormatter != null)
                {
                    string logFileHeader = Attributes["LogFileHeader"];
                    _singleFileLoggerBase.SetHeader(logFileHeader);
                }
                string logFileSize = Attributes["logFileSize"];
                if (!String.IsNullOrWhiteSpace(logFileSize))
                {
                    try
                    {
                        // A value such as "10MB" makes Convert.ToInt32 throw, the catch swallows
                        // it, and MaxLogSise keeps its prior value.
                        _singleFileLoggerBase.MaxLogSise = Convert.ToInt32(logFileSize);
                    }
                    catch 
                    {
                    }
                }
                string numberOfFilesToRetain = Attributes["numberOfFilesToRetain"];
                if (!String.IsNullOrWhiteSpace(numberOfFilesToRetain))
                {
                    try
                    {
                        // Same rule here: a non-numeric value leaves NumberOfFilesToRetain
                        // unchanged.
                        _singleFileLoggerBase.NumberOfFilesToRetain = Convert.ToInt32(numberOfFilesToRetain);
                    }
                    catch 
                    {
                        
                    }
                }
                _configurationAttributesApplied = true;
            }

        }

        public bool UseTabDelimitedFile
        {
            get { return _useTabDelimitedFile; }
            set { _useTabDelimitedFile = value; }
        }
    }
}
