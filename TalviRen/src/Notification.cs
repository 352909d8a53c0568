/*
 * Builds notices that carry a message, details, a severity level, an optional exception and a
 * local timestamp, and broadcasts them through one static event to every subscribed handler. The
 * Warning, Error and Info helpers only fix the level and forward to Post, which stamps the time
 * and raises the event; with no subscriber a notice is dropped.
 */
using System;

namespace TalviRen {
    public class Notification {
        public Notification() { }
        /// <summary>
        /// Static, so one subscriber list is shared by every caller in the process, and handlers
        /// stay attached until they are removed.
        /// </summary>
        public static event Action<Notification> NotificationPosted;
        public string Message { get; set; }
        public string Details { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public NotificationLevel Level { get; set; }
        public bool HasException { get { return Exception != null; } }
        public Exception Exception { get; set; }

        public static void Post(Notification notice) {
            if (NotificationPosted != null) { NotificationPosted(notice); }
        }
        public static void Post(string message, string details, NotificationLevel level, Exception exception = null) {
            var n = new Notification();
            n.Message = message;
            n.Details = details;
            // DateTimeOffset keeps the local UTC offset with the time, so the same instant still
            // compares correctly across zones.
            n.Timestamp = DateTimeOffset.Now; 
            n.Level = level;
            n.Exception = exception;
            Post(n);
        }
        public static void Warning(string message, string details = "", Exception exception = null) {
            Post(message, details, NotificationLevel.Warning, exception);
        }
        public static void Error(string message, string details = "", Exception exception = null) {
            Post(message, details, NotificationLevel.Error, exception);
        }
        public static void Info(string message, string details = "", Exception exception = null) {
            Post(message, details, NotificationLevel.Info, exception);
        }
    }
}
