// Stand-in for the IDE's notification hub (an internal assembly of the IDE that no registry
// serves): the hub's interfaces as this library calls them, and a working in-memory hub that keeps
// entries per provider and lets a user click, dismiss or expire them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.Internal.VisualStudio.UserNotifications {
    public enum UserNotificationState { Active, Dismissed, Expired }
    public enum UserNotificationContextType { String }

    public interface IVsUserNotificationContext {
        UserNotificationContextType Type { get; }
        object Data { get; }
    }

    public interface IVsUserNotification {
        Guid Provider { get; }
        Guid Identifier { get; }
        string Title { get; set; }
        string Description { get; set; }
        object Context { get; }
        DateTime Creation { get; }
        UserNotificationState State { get; }
    }

    public interface IVsUserNotificationProvider {
        Guid ID { get; }
        Task<bool> OnClickAsync(IVsUserNotification notification);
        Task<bool> OnDismissAsync(IVsUserNotification notification);
        Task<bool> OnExpireAsync(IVsUserNotification notification);
        Task RefreshAsync(uint lcid);
    }

    public interface IVsUserNotificationManager {
        void AddNotification(Guid providerId, Guid id, string title, string description, object context, bool isTransient);
        void RemoveNotification(IVsUserNotification notification);
        IEnumerable<IVsUserNotification> GetNotifications(Guid providerId, Guid id);
    }

    public interface IVsUserNotificationService {
        Task<IVsUserNotificationManager> GetNotificationManagerAsync();
    }

    /// <summary>The service type under which the IDE hands out the hub.</summary>
    public interface SVsUserNotificationService { }

    public class UserNotification : IVsUserNotification {
        public UserNotification(Guid providerId, Guid identifier, string title, string description, object context, bool isTransient) {
            Provider = providerId;
            Identifier = identifier;
            Title = title;
            Description = description;
            Context = context;
            IsTransient = isTransient;
            Creation = DateTime.Now;
        }
        public Guid Provider { get; private set; }
        public Guid Identifier { get; private set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public object Context { get; private set; }
        public bool IsTransient { get; private set; }
        public DateTime Creation { get; private set; }
        public UserNotificationState State { get; internal set; }
    }

    /// <summary>
    /// Keeps the entries per provider, in the order they were added. Providers are found in
    /// _notificationProviders, which is where the IDE's own manager keeps them.
    /// </summary>
    public class UserNotificationManager : IVsUserNotificationManager {
        readonly IDictionary<Guid, IVsUserNotificationProvider> _notificationProviders = new Dictionary<Guid, IVsUserNotificationProvider>();
        readonly List<UserNotification> notifications = new List<UserNotification>();

        public void AddNotification(Guid providerId, Guid id, string title, string description, object context, bool isTransient) {
            lock (notifications) {
                notifications.Add(new UserNotification(providerId, id, title, description, context, isTransient));
            }
        }
        public void RemoveNotification(IVsUserNotification notification) {
            lock (notifications) {
                notifications.Remove(notification as UserNotification);
            }
        }
        /// <summary>An empty id gives all of the provider's entries.</summary>
        public IEnumerable<IVsUserNotification> GetNotifications(Guid providerId, Guid id) {
            lock (notifications) {
                return notifications.Where(n => n.Provider == providerId && (id == Guid.Empty || n.Identifier == id)).ToArray();
            }
        }
        /// <summary>Every entry of every provider, as the hub's window lists them.</summary>
        public UserNotification[] GetAllNotifications() {
            lock (notifications) {
                return notifications.ToArray();
            }
        }

        // The user's actions on an entry. Each answers with the provider's result, or false when
        // no provider is registered for the entry.
        public Task<bool> Click(UserNotification notification) {
            return CallProvider(notification, provider => provider.OnClickAsync(notification));
        }
        public Task<bool> Dismiss(UserNotification notification) {
            notification.State = UserNotificationState.Dismissed;
            RemoveNotification(notification);
            return CallProvider(notification, provider => provider.OnDismissAsync(notification));
        }
        public Task<bool> Expire(UserNotification notification) {
            notification.State = UserNotificationState.Expired;
            return CallProvider(notification, provider => provider.OnExpireAsync(notification));
        }
        Task<bool> CallProvider(UserNotification notification, Func<IVsUserNotificationProvider, Task<bool>> call) {
            IVsUserNotificationProvider provider;
            return _notificationProviders.TryGetValue(notification.Provider, out provider) ? call(provider) : Task.FromResult(false);
        }
    }

    public class UserNotificationService : IVsUserNotificationService {
        readonly UserNotificationManager manager = new UserNotificationManager();
        public Task<IVsUserNotificationManager> GetNotificationManagerAsync() {
            return Task.FromResult<IVsUserNotificationManager>(manager);
        }
    }
}
