namespace DevExpress.Notifications.Client {
    /// <summary>
    /// The entry point that the IDE package calls: it starts the service with the IDE's service
    /// provider and stops it when the package unloads.
    /// </summary>
    public interface IDXVSNotificationService {
        void Start(object serviceProvider);
        void Stop();
    }

    public interface IDXVSNotificationServiceFactory {
        IDXVSNotificationService CreateDXVSNotificationService();
    }
}
