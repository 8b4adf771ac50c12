/*
 * Declares the SOAP contract for fetching notifications, together with a WCF client for it. The
 * operation follows the Begin/End asynchronous pattern: BeginGetNotifications sends a UserInfo
 * with the customer id and per-version installed-product masks. EndGetNotifications, called with
 * the IAsyncResult that Begin gave, yields the VSNotification records. The client forwards both
 * halves to the channel that ClientBase builds from the binding and address passed to its
 * constructor. The XmlType attributes put the data types in the contract's XML namespace, so the
 * XmlSerializer matches the service's elements.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

namespace DevExpress.Notifications.Client.NS {
    /// <summary>
    /// The notifications web service (ASMX, SOAP 1.1), as a service reference generates its client
    /// proxy.
    /// </summary>
    [ServiceContract(Namespace = "http://tempuri.org/", ConfigurationName = "NS.VSNotificationsSoap")]
    public interface VSNotificationsSoap {
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/GetNotifications", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        IAsyncResult BeginGetNotifications(UserInfo userInfo, AsyncCallback callback, object asyncState);
        VSNotification[] EndGetNotifications(IAsyncResult result);
    }

    public class VSNotificationsSoapClient : ClientBase<VSNotificationsSoap>, VSNotificationsSoap {
        public VSNotificationsSoapClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress) {
        }
        public IAsyncResult BeginGetNotifications(UserInfo userInfo, AsyncCallback callback, object asyncState) {
            return Channel.BeginGetNotifications(userInfo, callback, asyncState);
        }
        public VSNotification[] EndGetNotifications(IAsyncResult result) {
            return Channel.EndGetNotifications(result);
        }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class UserInfo {
        public string CustomerId { get; set; }
        public InstalledProductsInfo[] ProductsInfo { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class InstalledProductsInfo {
        public string Version { get; set; }
        public ulong InstalledProducts { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class VSNotification {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ActionUrl { get; set; }
    }
}
