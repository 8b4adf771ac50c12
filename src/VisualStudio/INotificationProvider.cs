using System;

namespace DevExpress.Notifications.Client.VisualStudio {
    /// <summary>
    /// What the hub bridge (VsUserNotificationProviderImpl) asks of a provider.
    /// </summary>
    public interface INotificationProvider {
        Guid GetProviderGuid();
        bool OnNotificationClicked(VsUserNotification notification);
        bool OnNotificationDismissed(VsUserNotification notification);
        bool OnNotificationExpired(VsUserNotification notification);
    }

    public enum NotificationSeverity : uint {
        Informative
    }
}
