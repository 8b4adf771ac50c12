/*
 * Passes a clicked, dismissed or expired notification to handlers. Result starts true, a click
 * handler may set it false, and only OnNotificationClicked returns it.
 */
using System;

namespace DevExpress.Notifications.Client.VisualStudio {
    public class NotificationEventArgs : EventArgs {
        VsUserNotification notification;
        public NotificationEventArgs(VsUserNotification notification) {
            Result = true;
            this.notification = notification;
        }
        public VsUserNotification Notification {
            get { return notification; }
        }
        public bool Result { get; set; }
    }
}
