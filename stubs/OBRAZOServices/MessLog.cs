// Stand-in for the maker's message log behind WebApiApplication.messLog: one timestamped line on
// the server's standard error, which the start script keeps as the server's log.
using System;

namespace OBRAZOServices
{
    /// <summary>
    /// Writes the server's log lines.
    /// </summary>
    public class MessLog
    {
        /// <summary>
        /// Formats the message and writes it as one line stamped with the UTC time.
        /// </summary>
        public void Flush(string format, params object[] args)
        {
            Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.UtcNow, string.Format(format, args));
        }
    }
}
