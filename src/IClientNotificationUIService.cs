/*
 * Receives each batch of not-yet-shown notifications that a check finds.
 */
using System.Collections.Generic;

namespace DevExpress.Notifications.Client {
    public interface IClientNotificationUIService {
        void ShowNotifications(IEnumerable<IClientNotification> notifications);
    }
}
