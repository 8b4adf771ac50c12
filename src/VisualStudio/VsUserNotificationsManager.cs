/*
 * Thin layer over the shell's IVsUserNotificationManager. GetFromServiceProvider returns null at
 * any missing step. The instance methods register a provider, add and remove notifications, and
 * list a provider's notifications as VsUserNotification wrappers.
 */
using DevExpress.Diagnostics;
using Microsoft.Internal.VisualStudio.UserNotifications;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace DevExpress.Notifications.Client.VisualStudio {
    class VsUserNotificationsManager {
        const string StrNotificationProviders = "_notificationProviders";
        IVsUserNotificationManager manager;
        internal VsUserNotificationsManager(IVsUserNotificationManager manager) {
            this.manager = manager;
        }
        internal static VsUserNotificationsManager GetFromServiceProvider(IServiceProvider serviceProvider) {
            IVsUserNotificationService service = (IVsUserNotificationService)serviceProvider.GetService(typeof(SVsUserNotificationService));
            if(service == null) {
                Log.SendMessage(LogLevel.Trace, "Could not get notification service");
                return null;
            }
            Task<IVsUserNotificationManager> task = service.GetNotificationManagerAsync();
            if (task == null) {
                return null;
            }
            // Blocks the calling thread until the manager task finishes; a faulted task throws
            // here as AggregateException.
            IVsUserNotificationManager vsManager = task.Result;
            if(vsManager == null) {
                return null;
            }
            return new VsUserNotificationsManager(vsManager);
        }

        /// <summary>
        /// Uses reflection on the manager's runtime type to reach its non-public
        /// "_notificationProviders" dictionary. It stores the provider under its ID, replacing any
        /// earlier one with that ID. If the field is absent, field is null and GetValue throws,
        /// which StartVsNotificationService logs.
        /// </summary>
        public void RegisterProvider(VsUserNotificationProviderImpl vsProvider) {
            Type type = manager.GetType();
            FieldInfo field = type.GetField(StrNotificationProviders, BindingFlags.NonPublic | BindingFlags.Instance);
            IDictionary<Guid, IVsUserNotificationProvider> providers = (IDictionary<Guid, IVsUserNotificationProvider>)field.GetValue(manager);
            providers[vsProvider.ID] = vsProvider;
        }
        public void RemoveUserNotification(VsUserNotification notification) {
            manager.RemoveNotification(notification.VsNotification);
        }
        /// <summary>
        /// GetGuid parses a hashed identifier back to its Guid; an empty or non-Guid identifier
        /// maps to the shared "EmptyId" Guid. Severity and expiration are not passed on.
        /// </summary>
        public void AddUserNotification(Guid providerGuid, string identifier, string title, string description, uint severity, object context, DateTime expiration, bool isTransient) {
            Guid guid = NotificationIdentifierUtil.GetGuid(identifier);
            manager.AddNotification(providerGuid, guid, title, description, context, isTransient);
        }
        public IEnumerable<VsUserNotification> GetUserNotifications(Guid providerGuid) {
            List<VsUserNotification> result = new List<VsUserNotification>();
            // Passes an empty Guid as the second argument and copies the results into a list at
            // once.
            IEnumerable<IVsUserNotification> notifications = manager.GetNotifications(providerGuid, default(Guid));
            foreach (var notification in notifications) {
                VsUserNotification vsUserNotification = VsUserNotification.FromVsUserNotification(notification);
                result.Add(vsUserNotification);
            }
            return result;
        }
    }
}
