using DevExpress.Notifications.Client;
using DevExpress.Notifications.Client.VisualStudio;
using Microsoft.Internal.VisualStudio.UserNotifications;
using Microsoft.VisualStudio.Shell.StandIn;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HubTests {
    internal static UserNotificationManager GetHub(IServiceProvider ide) {
        IVsUserNotificationService service = (IVsUserNotificationService)ide.GetService(typeof(SVsUserNotificationService));
        return (UserNotificationManager)service.GetNotificationManagerAsync().Result;
    }
    readonly UserNotificationManager hub;
    readonly NotificationProvider provider = new NotificationProvider();

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with its own empty hub and
    /// provider.
    /// </summary>
    public HubTests() {
        VsServiceProvider ide = new VsServiceProvider();
        new NotificationService(ide).RegisterProvider(provider);
        hub = GetHub(ide);
    }
    IVsUserNotification[] Entries() {
        return hub.GetNotifications(provider.GetProviderGuid(), Guid.Empty).ToArray();
    }
    static UserNotificationInfo Info(string identifier) {
        return new UserNotificationInfo() { Identifier = identifier, Title = "Title " + identifier };
    }

    [Fact]
    public void AddNotificationsHashesIdentifiersSkipsExistingAndClearsOnlyOwnEntries() {
        Guid otherProvider = Guid.NewGuid();
        // An entry of another provider, used to show that clearing touches only this provider's
        // entries.
        hub.AddNotification(otherProvider, Guid.NewGuid(), "other", "", null, true);

        provider.AddNotifications(new[] { Info("42") });
        // Expected Guid: the first 16 of the 20 SHA-1 bytes of the identifier's UTF-8 form, since
        // the Guid constructor takes exactly 16.
        byte[] sha1 = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes("42"));
        Assert.Equal(new Guid(sha1.Take(16).ToArray()), Entries().Single().Identifier);

        // "42" is already in the hub and is skipped, so only "43" is added, after it.
        provider.AddNotifications(new[] { Info("42"), Info("43") }, new NotificationOptions() { CheckExistingNotifications = true });
        Assert.Equal(new[] { "Title 42", "Title 43" }, Entries().Select(e => e.Title));

        // Both earlier entries are cleared before "44" is added, while the other provider's entry
        // is left alone.
        provider.AddNotifications(new[] { Info("44") }, new NotificationOptions() { RemoveAllOldNotifications = true });
        Assert.Equal(new[] { "Title 44" }, Entries().Select(e => e.Title));
        Assert.Single(hub.GetNotifications(otherProvider, Guid.Empty));
    }

    [Fact]
    public void ShowNotificationsPutsActionUrlInContextAndAddsEachItemOnce() {
        VSClientNotificationUIService ui = new VSClientNotificationUIService(provider);
        ClientNotification notification = new ClientNotification() { Identifier = "7", Title = "Seven", ActionUrl = "https://localhost/7" };
        ui.ShowNotifications(new[] { notification });
        // Showing the same item again adds nothing; Single() would fail if it had been added
        // twice.
        ui.ShowNotifications(new[] { notification });
        UserNotification entry = (UserNotification)Entries().Single();
        Assert.Equal("https://localhost/7", entry.Context);
        Assert.False(entry.IsTransient);
    }

    [Fact]
    public async Task ClickDismissAndExpireEachRaiseTheirOwnEvent() {
        provider.AddNotifications(new[] { Info("1"), Info("2") });
        UserNotification first = (UserNotification)Entries()[0], second = (UserNotification)Entries()[1];
        // With no handler attached yet, a click answers false.
        Assert.False(await hub.Click(first));

        List<string> raised = new List<string>();
        // The handler's e.Result becomes the hub's answer: false for Title 1, true for Title 2.
        provider.NotificationClicked += (s, e) => { raised.Add("clicked " + e.Notification.Title); Assert.Equal(provider.GetProviderGuid(), e.Notification.ProviderGuid); e.Result = e.Notification.Title == "Title 2"; };
        provider.NotificationDismissed += (s, e) => raised.Add("dismissed " + e.Notification.Title);
        provider.NotificationExpired += (s, e) => raised.Add("expired " + e.Notification.Title);
        Assert.False(await hub.Click(first));
        Assert.True(await hub.Click(second));
        // Expiring marks the entry but leaves it in the hub, while dismissing removes it, so only
        // Title 2 remains; both answer true though their handlers set no result.
        Assert.True(await hub.Expire(second));
        Assert.True(await hub.Dismiss(first));

        // The first click is absent because it happened before any handler was attached.
        Assert.Equal(new[] { "clicked Title 1", "clicked Title 2", "expired Title 2", "dismissed Title 1" }, raised);
        Assert.Equal(new[] { "Title 2" }, Entries().Select(e => e.Title));
    }
}
