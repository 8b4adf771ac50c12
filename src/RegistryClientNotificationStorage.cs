using Microsoft.Win32;

namespace DevExpress.Notifications.Client {
    /// <summary>
    /// Remembers the identifiers of the notifications already shown.
    /// </summary>
    public interface IClientNotificationStorage {
        bool Contains(string identifier);
        void Add(string identifier);
    }

    /// <summary>
    /// Keeps the shown identifiers as value names under the user's registry key, so they outlive
    /// the IDE session.
    /// </summary>
    public class RegistryClientNotificationStorage : IClientNotificationStorage {
        const string StrShownKey = @"Software\DXNotifications\Shown";
        public bool Contains(string identifier) {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(StrShownKey)) {
                return key != null && key.GetValue(identifier) != null;
            }
        }
        public void Add(string identifier) {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(StrShownKey)) {
                key.SetValue(identifier, 1);
            }
        }
    }
}
