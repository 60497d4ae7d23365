// Stand-in for Enterprise Library Logging, which no registry here serves: only what SingleFileListener uses.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    public class ConfigurationElementTypeAttribute : Attribute
    {
        public ConfigurationElementTypeAttribute(Type configurationType) { }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Configuration
{
    public class CustomTraceListenerData { }
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public class LogEntry
    {
        public string Message { get; set; }
        public IDictionary<string, object> ExtendedProperties { get; } = new Dictionary<string, object>();
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Formatters
{
    public interface ILogFormatter
    {
        string Format(LogEntry log);
    }

    /// <summary>
    /// Only {message} and {keyvalue(name)} are filled here and other tokens stay as written, while
    /// Enterprise Library's TextFormatter also fills tokens such as {timestamp}.
    /// </summary>
    public class TextFormatter(string template) : ILogFormatter
    {
        public string Format(LogEntry log)
        {
            return Regex.Replace(template, @"\{message\}|\{keyvalue\((.*?)\)\}", match =>
                !match.Groups[1].Success ? log.Message
                : log.ExtendedProperties.TryGetValue(match.Groups[1].Value, out object value) ? Convert.ToString(value) : "");
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners
{
    public abstract class CustomTraceListener : TraceListener
    {
        public Formatters.ILogFormatter Formatter { get; set; }
    }
}
