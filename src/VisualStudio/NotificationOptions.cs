/*
 * Options for NotificationService.AddNotifications: skip notifications already present, and remove
 * all earlier ones first. Both start false, and GetDefault returns a fresh instance that callers
 * may change.
 */
namespace DevExpress.Notifications.Client.VisualStudio {
    public class NotificationOptions {
        public NotificationOptions() {
            CheckExistingNotifications = false;
            RemoveAllOldNotifications = false;
        }
        public static NotificationOptions GetDefault() {
            return new NotificationOptions();
        }
        public bool CheckExistingNotifications { get; set; }
        public bool RemoveAllOldNotifications { get; set; }
    }
}
