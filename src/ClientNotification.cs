/*
 * Describes one notification from its arrival from the web service to its display. The storage
 * keys on Identifier to decide whether it was shown already; the read-only interface is what
 * consumers see.
 */
namespace DevExpress.Notifications.Client {
    public interface IClientNotification {
        string Identifier { get; }
        string Title { get; }
        string Description { get; }
        string ActionUrl { get; }
        bool IsTransient { get; }
    }

    public class ClientNotification : IClientNotification {
        public string Identifier { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ActionUrl { get; set; }
        public bool IsTransient { get; set; }
    }
}
