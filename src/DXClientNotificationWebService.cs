/*
 * Fetches notifications for the current user from a SOAP web service and hands them to a
 * caller-supplied callback as IClientNotification arrays. CheckForNotificationsAsync builds a
 * client and a user record, which holds the customer number and the installed product versions
 * with their kind masks. It then starts an asynchronous request. The completion arrives in
 * BeginGetNotificationsAsyncCallback through a NotificationsAsyncCallbackState carrying both the
 * client and the callback. On a failure the callback gets an empty array instead of an exception,
 * and the client is aborted rather than closed.
 */
using DevExpress.Diagnostics;
using DevExpress.Notifications.Client.NS;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace DevExpress.Notifications.Client {
    public class DXClientNotificationWebService : IClientNotificationWebService {
        private const string StrServiceUrl = "https://www.notifyvendor.example/ClientCenter/WebServices/VSNotifications.asmx";
        /// <summary>
        /// Copies the web record field for field and marks it non-transient. A null element in the
        /// reply throws here, and the completion callback turns that into an empty result.
        /// </summary>
        private ClientNotification GetClientNotification(VSNotification webNotification) {
            return new ClientNotification() {
                Identifier = webNotification.Id,
                Title = webNotification.Title,
                Description = webNotification.Description,
                ActionUrl = webNotification.ActionUrl,
                IsTransient = false
            };
        }
        /// <summary>
        /// A null reply yields an empty array, so callers do not get null; the reply's order is
        /// kept.
        /// </summary>
        private IClientNotification[] GetClientNotifications(VSNotification[] notifications) {
            if (notifications == null) {
                return new IClientNotification[0];
            }
            List<IClientNotification> result = new List<IClientNotification>();
            foreach (var notification in notifications) {
                ClientNotification clientNotification = GetClientNotification(notification);
                result.Add(clientNotification);
            }
            return result.ToArray();
        }
        /// <summary>
        /// Runs when BeginGetNotifications completes. If the async result, its state or the client
        /// is missing, there is nothing to end or report to, so it returns without calling the
        /// callback.
        /// </summary>
        private void BeginGetNotificationsAsyncCallback(IAsyncResult ar) {
            if (ar == null) {
                return;
            }
            NotificationsAsyncCallbackState state = ar.AsyncState as NotificationsAsyncCallbackState;
            if (state == null) {
                return;
            }
            VSNotificationsSoapClient client = state.Client;
            if (client == null) {
                return;
            }
            // A failed EndGetNotifications still calls back, with an empty array, so the caller
            // always gets an answer once the call has begun. The client is closed after a reply, and
            // aborted after a failure.
            try {
                VSNotification[] notifications = client.EndGetNotifications(ar);
                // If Close itself throws, the catch below aborts the client and still reports an
                // empty array.
                client.Close();
                IClientNotification[] clientNotifications = GetClientNotifications(notifications);
                // ExecuteCallback swallows exceptions from the callback, so a failing callback
                // does not fall into the catch block and get invoked a second time with an empty
                // array.
                state.ExecuteCallback(clientNotifications);
            } catch (Exception ex) {
                client.Abort();
                Log.SendException(ex);
                state.ExecuteCallback(new IClientNotification[0]);
            }
        }

        static VSNotificationsSoapClient GetServiceClient() {
            // Transport security means the endpoint must be HTTPS. An http address would be
            // rejected by the binding. NOTIFICATIONS_SERVICE_URL, when set, replaces the address.
            BasicHttpBinding binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
            string serviceUrl = Environment.GetEnvironmentVariable("NOTIFICATIONS_SERVICE_URL");
            // An empty variable is treated like an unset one.
            EndpointAddress ea = new EndpointAddress(string.IsNullOrEmpty(serviceUrl) ? StrServiceUrl : serviceUrl);
            return new VSNotificationsSoapClient(binding, ea);
        }
        /// <summary>
        /// Reads the installed products through DXProducts and turns each entry into a version plus
        /// the numeric value of its product kind mask; no entries give an empty array.
        /// </summary>
        static InstalledProductsInfo[] LoadInstalledProducts() {
            IRegistryService registryService = new RegistryServiceImpl();
            DXProducts products = new DXProducts(registryService);
            DXInstalledProductInfo[] productsInfo = products.GetInstalledProductsByVersion();
            if (productsInfo == null || productsInfo.Length == 0) {
                return new InstalledProductsInfo[0];
            }
            List<InstalledProductsInfo> result = new List<InstalledProductsInfo>();
            foreach (var info in productsInfo) {
                InstalledProductsInfo resultInfo = new InstalledProductsInfo();
                resultInfo.Version = info.Version;
                DXProductKind kind = info.GetProductKindMask();
                resultInfo.InstalledProducts = (ulong)kind;
                result.Add(resultInfo);
            }
            return result.ToArray();
        }
        /// <summary>
        /// A failure while reading products is logged and replaced by an empty array, so the
        /// request still goes out with the customer number alone.
        /// </summary>
        static void SetProductsInfo(UserInfo userInfo) {
            try {
                userInfo.ProductsInfo = LoadInstalledProducts();
            }
            catch(Exception ex) {
                Log.SendException(ex);
                userInfo.ProductsInfo = new InstalledProductsInfo[0];
            }
            
        }
        /// <summary>
        /// A null clientInfo gives a null UserInfo, which is passed as is to BeginGetNotifications.
        /// </summary>
        static UserInfo GetUserInfo(ClientInfo clientInfo) {
            if(clientInfo == null) {
                return null;
            }
            UserInfo userInfo = new UserInfo();
            userInfo.CustomerId = clientInfo.UserNo;
            SetProductsInfo(userInfo);
            return userInfo;
        }

        /// <summary>
        /// A null callback means nobody could receive the result, so no request is made. If
        /// building the client, state or user record, or starting the call, throws, the client is
        /// aborted when it exists. The callback is then invoked directly on the caller's thread
        /// with an empty array, so an exception from the callback reaches the caller here.
        /// </summary>
        public void CheckForNotificationsAsync(ClientInfo clientInfo, Action<IClientNotification[]> callback) {
            if (callback == null) {
                return;
            }
            VSNotificationsSoapClient client = null;
            try {
                client = GetServiceClient();
                NotificationsAsyncCallbackState state = new NotificationsAsyncCallbackState();
                state.Client = client;
                state.Callback = callback;
                UserInfo userInfo = GetUserInfo(clientInfo);
                client.BeginGetNotifications(userInfo, new AsyncCallback(BeginGetNotificationsAsyncCallback), state);
            } catch (Exception ex) {
                if (client != null) {
                    client.Abort();
                }
                Log.SendException(ex);
                callback(new IClientNotification[0]);
            }
        }

        /// <summary>
        /// Carries the client and callback from the start of the request to its completion, which
        /// needs the client to end, close or abort the call.
        /// </summary>
        class NotificationsAsyncCallbackState {
            public void ExecuteCallback(IClientNotification[] notifications) {
                if (Callback == null) {
                    return;
                }
                try {
                    Callback(notifications);
                } catch (Exception ex) {
                    Log.SendException(ex);
                }
            }
            public VSNotificationsSoapClient Client { get; set; }
            public Action<IClientNotification[]> Callback { get; set; }
        }
    }
}
