/*
 * Shows client notifications in Visual Studio by converting each one to a UserNotificationInfo and
 * handing the list to the NotificationProvider given at construction. That provider must already
 * be bound to its NotificationService.
 */
using DevExpress.Notifications.Client.VisualStudio;
using System.Collections.Generic;

namespace DevExpress.Notifications.Client {
    public class VSClientNotificationUIService : IClientNotificationUIService {
        NotificationProvider notificationProvider;
        public VSClientNotificationUIService(NotificationProvider notificationProvider) {
            this.notificationProvider = notificationProvider;
        }
        /// <summary>
        /// The action URL becomes the context, which the click handler in DXVSNotificationService
        /// reads back and opens.
        /// </summary>
        UserNotificationInfo GetUserNotificationInfo(IClientNotification notification) {
            return new UserNotificationInfo() {
                Identifier = notification.Identifier,
                Title = notification.Title,
                Description = notification.Description,
                IsTransient = notification.IsTransient,
                Context = notification.ActionUrl
            };
        }
        List<UserNotificationInfo> GetUserNotificationsInfo(IEnumerable<IClientNotification> notifications) {
            List<UserNotificationInfo> result = new List<UserNotificationInfo>();
            foreach (var notification in notifications) {
                UserNotificationInfo info =GetUserNotificationInfo(notification);
                result.Add(info);
            }
            return result;
        }
        public void ShowNotifications(IEnumerable<IClientNotification> notifications) {
            if (notifications == null) {
                return;
            }
            List<UserNotificationInfo> vsNotifications = GetUserNotificationsInfo(notifications);
            NotificationOptions options = NotificationOptions.GetDefault();
            // Notifications whose hashed identifier already exists for this provider are skipped,
            // so repeated checks add no duplicates; old ones are not removed.
            options.CheckExistingNotifications = true;
            notificationProvider.AddNotifications(vsNotifications, options);
        }
    }
}
