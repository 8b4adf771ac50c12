/*
 * Wraps a shell IVsUserNotification so other code can read it without the interface. Instances
 * come only from FromVsUserNotification. Title and description write through to the wrapped
 * notification, and VsNotification exposes it for removal.
 */
using Microsoft.Internal.VisualStudio.UserNotifications;
using System;

namespace DevExpress.Notifications.Client.VisualStudio {
    public class VsUserNotification {
        IVsUserNotification userNotification;
        VsUserNotification(IVsUserNotification userNotification) {
            this.userNotification = userNotification;
        }
        internal static VsUserNotification FromVsUserNotification(IVsUserNotification vsNotification) {
            return new VsUserNotification(vsNotification);
        }
        internal IVsUserNotification VsNotification {
            get { return userNotification; }
        }
        public Guid ProviderGuid {
            get { return userNotification.Provider; }
        }
        /// <summary>
        /// Gives the Guid as 32 hex digits in hyphenated groups without braces, the form
        /// NotificationService compares against hashed incoming identifiers.
        /// </summary>
        public string Identifier {
            get { return userNotification.Identifier.ToString(); }
        }
        public string Title {
            get { return userNotification.Title; }
            set { userNotification.Title = value; }
        }
        public string Description {
            get { return userNotification.Description; }
            set { userNotification.Description = value; }
        }
        public uint Severity {
            get { return 0; }
        }
        public object Context {
            get { return userNotification.Context; }
        }
        public DateTime Creation {
            get { return userNotification.Creation; }
        }
        public UserNotificationState State {
            get { return userNotification.State; }
        }
    }
}
