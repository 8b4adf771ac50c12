/*
 * Adapts a NotificationProvider to the shell's IVsUserNotificationProvider.
 * VsUserNotificationsManager.RegisterProvider stores an instance under its ID. Shell click,
 * dismiss and expire calls are wrapped as VsUserNotification and passed to the provider.
 */
using Microsoft.Internal.VisualStudio.UserNotifications;
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace DevExpress.Notifications.Client.VisualStudio {
    [Export(typeof(IVsUserNotificationProvider))]
    public class VsUserNotificationProviderImpl : IVsUserNotificationProvider {
        INotificationProvider provider;

        public VsUserNotificationProviderImpl(INotificationProvider provider) {
            this.provider = provider;
        }

        /// <summary>
        /// Taken from the provider so the registration key matches the provider Guid used when
        /// notifications are added.
        /// </summary>
        public Guid ID {
            get {
                return provider.GetProviderGuid();
            }
        }

        VsUserNotification GetUserNotification(IVsUserNotification vsNotification) {
            return VsUserNotification.FromVsUserNotification(vsNotification);
        }
        /// <summary>
        /// The provider runs synchronously on the calling thread; its result is only wrapped in a
        /// completed task.
        /// </summary>
        public async Task<bool> OnClickAsync(IVsUserNotification vsNotification) {
            VsUserNotification notification = GetUserNotification(vsNotification);
            return await Task.FromResult(provider.OnNotificationClicked(notification)).ConfigureAwait(false);            
        }

        public async Task<bool> OnDismissAsync(IVsUserNotification vsNotification) {
            VsUserNotification notification = GetUserNotification(vsNotification);
            return await Task.FromResult(provider.OnNotificationDismissed(notification)).ConfigureAwait(false);
        }

        public async Task<bool> OnExpireAsync(IVsUserNotification vsNotification) {
            VsUserNotification notification = GetUserNotification(vsNotification);
            return await Task.FromResult(provider.OnNotificationExpired(notification)).ConfigureAwait(false);
        }

        /// <summary>
        /// Nothing to refresh: it completes at once and ignores lcid.
        /// </summary>
        public async Task RefreshAsync(uint lcid) {
            await Task.FromResult(0).ConfigureAwait(false);            
        }

    }
}
