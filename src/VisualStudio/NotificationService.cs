/*
 * Adds and removes Visual Studio user notifications for a NotificationProvider. RegisterProvider
 * must run first: it registers the provider with the shell manager and binds the provider to this
 * service. AddNotifications optionally clears earlier notifications and hashes every identifier.
 * It then optionally drops those whose identifier already exists and adds the rest one by one. The
 * manager is looked up again for each operation, and a missing manager makes that operation do
 * nothing.
 */
using DevExpress.Diagnostics;
using System;
using System.Collections.Generic;

namespace DevExpress.Notifications.Client.VisualStudio {
    public class NotificationService {
        IServiceProvider serviceProvider;
        public NotificationService(IServiceProvider serviceProvider) {
            this.serviceProvider = serviceProvider;
        }
        
        /// <summary>
        /// With no manager the provider is not bound, so its notificationService stays null.
        /// </summary>
        void RegisterProvider(VsUserNotificationsManager manager, NotificationProvider provider) {
            if(manager == null) {
                return;
            }
            VsUserNotificationProviderImpl vsProvider = new VsUserNotificationProviderImpl(provider);
            manager.RegisterProvider(vsProvider);
            provider.SetNotificationService(this);
        }
        VsUserNotificationsManager GetNotificationsManager() {
            return VsUserNotificationsManager.GetFromServiceProvider(serviceProvider);
        }
        /// <summary>
        /// Gives an empty identifier a fresh braced random Guid. Identifiers are already hashed in
        /// the AddNotifications path, so this only matters for direct AddNotification calls.
        /// </summary>
        void CheckNotificationInfo(UserNotificationInfo info) {
            if(string.IsNullOrEmpty(info.Identifier)) {
                info.Identifier = Guid.NewGuid().ToString("B");
            }
        }
        IEnumerable<VsUserNotification> GetAllNotifications(NotificationProvider provider) {
            VsUserNotificationsManager manager = GetNotificationsManager();
            if (manager == null) {
                return new VsUserNotification[0];
            }
            Guid guid = provider.GetProviderGuid();
            return manager.GetUserNotifications(guid);
        }
        void RemoveAllNotifications(NotificationProvider provider) {
            IEnumerable<VsUserNotification> allNotifications = GetAllNotifications(provider);
            RemoveUserNotifications(allNotifications);
        }
        void RemoveUserNotifications(IEnumerable<VsUserNotification> notifications) {
            VsUserNotificationsManager manager = GetNotificationsManager();
            if (manager == null) {
                return;
            }
            foreach (var notification in notifications) {
                manager.RemoveUserNotification(notification);
            }
        }
        /// <summary>
        /// Stored notifications report their identifier as a hyphenated Guid, the same format
        /// GetGuidIdentifierString produces. A hashed incoming identifier therefore matches the
        /// stored copy of the same notification.
        /// </summary>
        IEnumerable<UserNotificationInfo> RemoveExistingNotifications(NotificationProvider notificationProvider, IEnumerable<UserNotificationInfo> notifications) {
            var existingNotifications = GetAllNotifications(notificationProvider);
            var notificationsSet = GetNotificationsHashSet(existingNotifications);
            return GetNewNotifications(notificationsSet, notifications);
        }
        void AddVsNotifications(NotificationProvider notificationProvider, IEnumerable<UserNotificationInfo> notifications) {
            foreach (var notification in notifications) {
                AddNotification(notificationProvider, notification);
            }
        }

        /// <summary>
        /// The dictionary acts as a set of identifiers; repeats are skipped so Add never throws on
        /// them.
        /// </summary>
        static Dictionary<string, string> GetNotificationsHashSet(IEnumerable<VsUserNotification> existingNotifications) {
            Dictionary<string, string> notificationsSet = new Dictionary<string, string>();
            foreach (var notification in existingNotifications) {
                if (!notificationsSet.ContainsKey(notification.Identifier)) {
                    notificationsSet.Add(notification.Identifier, notification.Identifier);
                }
            }
            return notificationsSet;
        }
        /// <summary>
        /// Keeps the incoming order; repeats within the incoming list itself are not removed here.
        /// </summary>
        static IEnumerable<UserNotificationInfo> GetNewNotifications(Dictionary<string,string> notificationsSet, IEnumerable<UserNotificationInfo> notifications) {
            List<UserNotificationInfo> result = new List<UserNotificationInfo>();
            foreach (var notification in notifications) {
                if (!notificationsSet.ContainsKey(notification.Identifier)) {
                    result.Add(notification);
                }
            }
            return result;
        }

        /// <summary>
        /// VsUserNotificationsManager converts the identifier text to a Guid when adding.
        /// </summary>
        public void AddNotification(NotificationProvider provider, UserNotificationInfo info) {
            CheckNotificationInfo(info);
            VsUserNotificationsManager manager = GetNotificationsManager();
            if (manager == null) {
                return;
            }
            Guid guid = provider.GetProviderGuid();
            manager.AddUserNotification(guid, info.Identifier, info.Title, info.Description,
                    (uint)info.Severity, info.Context, info.Expiration, info.IsTransient);
        }
        public void AddNotifications(NotificationProvider notificationProvider, IEnumerable<UserNotificationInfo> notifications) {
            NotificationOptions options = NotificationOptions.GetDefault();
            AddNotifications(notificationProvider, notifications, options);
        }
        /// <summary>
        /// The sequence is enumerated up to three times and its items are changed in place. This
        /// relies on each pass yielding the same objects, as the List from
        /// VSClientNotificationUIService does.
        /// </summary>
        public void AddNotifications(NotificationProvider notificationProvider, IEnumerable<UserNotificationInfo> notifications, NotificationOptions options) {
            if (options.RemoveAllOldNotifications) {
                Log.SendMessage(LogLevel.Trace, "Removing old notifications");
                RemoveAllNotifications(notificationProvider);
            }
            foreach (var info in notifications) {
                // Hashing must come before the existing check, because stored notifications carry
                // the hashed form. Each call hashes again, so infos passed in twice get a
                // different identifier the second time.
                info.IdentifierToGuid();
            }
            if (options.CheckExistingNotifications) {
                Log.SendMessage(LogLevel.Trace, "Check existing notifications");
                notifications = RemoveExistingNotifications(notificationProvider, notifications);
            }
            AddVsNotifications(notificationProvider, notifications);
        }
        public void RegisterProvider(NotificationProvider provider) {
            VsUserNotificationsManager manager = GetNotificationsManager();
            RegisterProvider(manager, provider);
        }
    }
}
