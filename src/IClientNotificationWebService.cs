/*
 * Fetches a client's notifications, answering through a callback instead of a return value; the
 * factory builds that web service.
 */
using System;

namespace DevExpress.Notifications.Client {
    public interface IClientNotificationWebService {
        void CheckForNotificationsAsync(ClientInfo clientInfo, Action<IClientNotification[]> callback);
    }

    public interface IClientNotificationWebServiceFactory {
        IClientNotificationWebService CreateClientNotificationWebService();
    }
}
