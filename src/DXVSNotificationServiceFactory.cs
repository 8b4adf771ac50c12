/*
 * Returns a new DXVSNotificationService for each request, so each instance starts and stops on its
 * own.
 */
namespace DevExpress.Notifications.Client {
    class DXVSNotificationServiceFactory : IDXVSNotificationServiceFactory {
        public IDXVSNotificationService CreateDXVSNotificationService() {
            return new DXVSNotificationService();
        }
    }
}
