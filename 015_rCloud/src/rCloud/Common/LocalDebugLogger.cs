using System;
using PrivoMex;

namespace rCloud.Common
{
    /// <summary>
    /// The app's debug log: keeps the newest messages in memory, stamped with the time, and tells
    /// listeners about each one as it is written.
    /// </summary>
    public class LocalDebugLogger : IDebugLogger
    {
        private const int MaxMessages = 2000;
        private readonly FixedSizedQueue<string> _messages = new FixedSizedQueue<string>(MaxMessages);

        public event EventHandler<string> MessageLogged;

        public void WriteLine(string message)
        {
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {message}";
            _messages.Enqueue(line);
            MessageLogged?.Invoke(this, line);
        }

        public void LogDebugMessage(string message)
        {
            WriteLine(message);
        }

        public string GetLogMessages()
        {
            return _messages.ToString();
        }
    }
}
