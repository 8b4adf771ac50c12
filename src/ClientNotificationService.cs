/*
 * Runs one notification check. ClientNotificationService pulls the web service, client info
 * provider, UI service and storage from a service provider; SimpleServiceProvider is one that
 * holds services by registered type. The web service answers through a callback, which drops
 * identifiers the storage already holds and shows the rest in one batch. Only after that does it
 * record them, so if showing throws, they stay unrecorded and come back on the next check.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.Notifications.Client {
    /// <summary>
    /// An IServiceProvider that answers each type with the one service registered for it.
    /// </summary>
    public class SimpleServiceProvider : IServiceProvider {
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();
        public void RegisterService<T>(T service) {
            // Keyed by the compile-time T, not the object's runtime type: to be found as an
            // interface, a service must be registered with T set to that interface. A second
            // registration for the same T replaces the first.
            services[typeof(T)] = service;
        }
        public object GetService(Type serviceType) {
            object service;
            // An unknown type leaves service null, so the answer is null rather than an exception.
            services.TryGetValue(serviceType, out service);
            return service;
        }
    }

    /// <summary>
    /// Asks the web service for the client's notifications and shows those that the storage has
    /// not seen, then records them as shown.
    /// </summary>
    public class ClientNotificationService {
        IServiceProvider serviceProvider;
        public ClientNotificationService(IServiceProvider serviceProvider) {
            this.serviceProvider = serviceProvider;
        }
        T GetService<T>() where T : class {
            return serviceProvider.GetService(typeof(T)) as T;
        }
        public void CheckForNotifications() {
            IClientNotificationWebService webService = GetService<IClientNotificationWebService>();
            IClientInfoProvider clientInfoProvider = GetService<IClientInfoProvider>();
            IClientNotificationUIService uiService = GetService<IClientNotificationUIService>();
            IClientNotificationStorage storage = GetService<IClientNotificationStorage>();
            // Any missing service turns the whole check into a silent no-op, and nothing is
            // requested.
            if (webService == null || clientInfoProvider == null || uiService == null || storage == null) {
                return;
            }
            // May be null, as DXClientInfoProvider gives when no customer number is recorded; the
            // request is still made with it.
            ClientInfo clientInfo = clientInfoProvider.GetClientInfo();
            webService.CheckForNotificationsAsync(clientInfo, notifications => ShowNewNotifications(notifications, uiService, storage));
        }
        static void ShowNewNotifications(IClientNotification[] notifications, IClientNotificationUIService uiService, IClientNotificationStorage storage) {
            List<IClientNotification> newNotifications = new List<IClientNotification>();
            foreach (var notification in notifications) {
                if (!storage.Contains(notification.Identifier)) {
                    newNotifications.Add(notification);
                }
            }
            // An empty or fully seen batch stops here, so the UI service is never called with an
            // empty list.
            if (newNotifications.Count == 0) {
                return;
            }
            uiService.ShowNotifications(newNotifications);
            foreach (var notification in newNotifications) {
                storage.Add(notification.Identifier);
            }
        }
    }
}
