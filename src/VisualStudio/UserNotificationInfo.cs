/*
 * Data for one notification before it is added. Defaults are a random braced Guid identifier,
 * empty title and description, informative severity, default DateTime expiration, transient, and
 * null context. IdentifierToGuid replaces the identifier with the hash of its current text, so
 * calling it twice changes it again.
 */
using System;

namespace DevExpress.Notifications.Client.VisualStudio {
    public class UserNotificationInfo {
        public UserNotificationInfo() {
            Identifier = Guid.NewGuid().ToString("B");
            Title = string.Empty;
            Description = string.Empty;
            Severity = NotificationSeverity.Informative;
            Expiration = new DateTime();
            IsTransient = true;
        }
        public void IdentifierToGuid() {
            Identifier = NotificationIdentifierUtil.GetGuidIdentifierString(Identifier);
        }
        public string Identifier { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public NotificationSeverity Severity { get; set; }
        public DateTime Expiration { get; set; }
        public bool IsTransient { get; set; }
        public string Context { get; set; }
    }
}
