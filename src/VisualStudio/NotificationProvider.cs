/*
 * Application-side provider: notifications are added through the NotificationService it is bound
 * to, and shell click, dismiss and expire calls forwarded by VsUserNotificationProviderImpl are
 * raised as events.
 */
using Microsoft.Internal.VisualStudio.UserNotifications;
using System;
using System.Collections.Generic;

namespace DevExpress.Notifications.Client.VisualStudio {
    public class NotificationProvider : INotificationProvider {
        NotificationService notificationService;
        /// <summary>
        /// Called by NotificationService.RegisterProvider once the shell manager is found; until
        /// then the field is null and the Add methods cannot work.
        /// </summary>
        internal void SetNotificationService(NotificationService notificationService) {
            this.notificationService = notificationService;
        }
        public event EventHandler<NotificationEventArgs> NotificationClicked;
        public event EventHandler<NotificationEventArgs> NotificationDismissed;
        public event EventHandler<NotificationEventArgs> NotificationExpired;
        /// <summary>
        /// The type's GUID keys this provider both at registration and when adding or listing
        /// notifications, so those must agree; a subclass gets its own type GUID unless it
        /// overrides this.
        /// </summary>
        public virtual Guid GetProviderGuid() {
            return GetType().GUID;
        }
        public virtual void AddNotification(UserNotificationInfo info) {
            notificationService.AddNotification(this, info);
        }
        public void AddNotifications(IEnumerable<UserNotificationInfo> notifications) {
            NotificationOptions options = NotificationOptions.GetDefault();
            AddNotifications(notifications, options);
        }
        public void AddNotifications(IEnumerable<UserNotificationInfo> notifications, NotificationOptions options) {
            notificationService.AddNotifications(this, notifications, options);
        }
        /// <summary>
        /// With no subscriber the click counts as not handled; otherwise the handler's Result is
        /// returned.
        /// </summary>
        public virtual bool OnNotificationClicked(VsUserNotification notification) {
            EventHandler<NotificationEventArgs> handler = NotificationClicked;
            if (handler == null) {
                return false;
            }
            NotificationEventArgs args = new NotificationEventArgs(notification);
            handler(this, args);
            return args.Result;
        }
        /// <summary>
        /// Reports true whenever a handler exists, whatever it does; OnNotificationExpired works
        /// the same way.
        /// </summary>
        public virtual bool OnNotificationDismissed(VsUserNotification notification) {
            EventHandler<NotificationEventArgs> handler = NotificationDismissed;
            if (handler == null) {
                return false;
            }
            handler(this, new NotificationEventArgs(notification));
            return true;
        }
        public virtual bool OnNotificationExpired(VsUserNotification notification) {
            EventHandler<NotificationEventArgs> handler = NotificationExpired;
            if (handler == null) {
                return false;
            }
            handler(this, new NotificationEventArgs(notification));
            return true;
        }
        /// <summary>
        /// Null input, objects that are not IVsUserNotificationContext, and non-String context
        /// types give an empty string. A String context whose data is not a string gives null.
        /// </summary>
        public string GetStringContext(object context) {
            if(context == null) {
                return string.Empty;
            }
            IVsUserNotificationContext vsContext = context as IVsUserNotificationContext;
            if(vsContext == null) {
                return string.Empty;
            }
            if(vsContext.Type == UserNotificationContextType.String) {
                return vsContext.Data as string;
            }
            return string.Empty;
        }
    }
}
