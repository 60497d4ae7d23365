/*
 * Appends text to one file under a per-instance lock, first rolling the file over when the append
 * would push it past MaxLogSise bytes. Rollover shifts the file and its numbered copies up by one,
 * so the append that follows starts a new file, which gets the header again.
 */
using System;
using System.IO;
using System.Text;

namespace Zensaro.Core.Logging.Base
{
    public class SingleFileLoggerBase
    {
        private readonly object _lock = new object();
        private readonly string _fileName;
        private string _header;
        public SingleFileLoggerBase(string fileName)
        {
            _fileName = fileName;
        }

        public static bool HasLineBreaksOrTabs(string value)
        {
            return value.IndexOfAny(new[] { '\r', '\n', '\t' }) >= 0;
        }

        public static string ReplaceLineBreaksAndTabs(string value)
        {
            // The \r\n pair is replaced first so that it becomes one space, not two.
            return value.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ');
        }

        public void SetHeader(string header)
        {
            _header = header;
        }

        public void Write(string text)
        {
            lock (_lock)
            {
                // The size check counts the existing file plus the UTF-8 bytes of text, but not
                // the header, and a value of 0 or less turns rollover off. With 13 bytes on disk,
                // 5 to add and a limit of 15, 18 > 15 rolls.
                if (MaxLogSise > 0 && File.Exists(_fileName) && new FileInfo(_fileName).Length + Encoding.UTF8.GetByteCount(text) > MaxLogSise)
                {
                    RollOver();
                }
                if (!File.Exists(_fileName) && !String.IsNullOrEmpty(_header))
                {
                    File.AppendAllText(_fileName, _header + Environment.NewLine);
                }
                File.AppendAllText(_fileName, text);
            }
        }

        private void RollOver()
        {
            File.Delete(RolledFileName(NumberOfFilesToRetain));
            for (int number = NumberOfFilesToRetain; number > 0; number--)
            {
                if (File.Exists(RolledFileName(number - 1)))
                {
                    File.Move(RolledFileName(number - 1), RolledFileName(number));
                }
            }
        }

        private string RolledFileName(int number)
        {
            return number == 0 ? _fileName : Path.ChangeExtension(_fileName, number + Path.GetExtension(_fileName));
        }

        public int MaxLogSise { get; set; }

        public int NumberOfFilesToRetain { get; set; }
    }
}
