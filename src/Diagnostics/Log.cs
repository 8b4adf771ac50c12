using System;

namespace DevExpress.Diagnostics {
    public enum LogLevel {
        Trace
    }

    /// <summary>
    /// The library's log, written through System.Diagnostics.Trace, so the host's trace listeners
    /// decide where it goes (under Mono, MONO_TRACE_LISTENER=Console.Error sends it to stderr).
    /// </summary>
    public static class Log {
        public static void SendException(Exception ex) {
            System.Diagnostics.Trace.WriteLine(ex.ToString(), "Exception");
        }
        public static void SendMessage(LogLevel level, string message) {
            System.Diagnostics.Trace.WriteLine(message, level.ToString());
        }
    }
}
