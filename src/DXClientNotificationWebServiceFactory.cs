/*
 * Creates a new DXClientNotificationWebService on each call; that service keeps no instance state.
 */
namespace DevExpress.Notifications.Client {
    public class DXClientNotificationWebServiceFactory : IClientNotificationWebServiceFactory {
        public IClientNotificationWebService CreateClientNotificationWebService() {
            return new DXClientNotificationWebService();
        }
    }
}
