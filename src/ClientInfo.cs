using Microsoft.Win32;

namespace DevExpress.Notifications.Client {
    public class ClientInfo {
        /// <summary>The customer number, sent to the web service as UserInfo.CustomerId.</summary>
        public string UserNo { get; set; }
    }

    public interface IClientInfoProvider {
        ClientInfo GetClientInfo();
    }

    public interface IClientInfoProviderFactory {
        IClientInfoProvider CreateClientInfoProvider();
    }

    public class DXClientInfoProviderFactory : IClientInfoProviderFactory {
        public IClientInfoProvider CreateClientInfoProvider() {
            return new DXClientInfoProvider();
        }
    }

    /// <summary>
    /// Reads the customer number that the installer records in the user's registry. Gives null
    /// when none is recorded.
    /// </summary>
    public class DXClientInfoProvider : IClientInfoProvider {
        const string StrNotificationsKey = @"Software\DXNotifications";
        const string StrUserNo = "UserNo";
        public ClientInfo GetClientInfo() {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(StrNotificationsKey)) {
                string userNo = key == null ? null : key.GetValue(StrUserNo) as string;
                if (string.IsNullOrEmpty(userNo)) {
                    return null;
                }
                return new ClientInfo() { UserNo = userNo };
            }
        }
    }
}
