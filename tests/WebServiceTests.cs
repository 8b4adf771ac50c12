using DevExpress.Notifications.Client;
using Microsoft.Internal.VisualStudio.UserNotifications;
using Microsoft.VisualStudio.Shell.StandIn;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// Runs against the notifications service stand-in, as the README's test command starts it
/// (stubs/with-service.sh), and its data file stubs/notifications.json.
/// </summary>
public class WebServiceTests {
    const string StrServiceUrl = "NOTIFICATIONS_SERVICE_URL";

    public WebServiceTests() {
        Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable(StrServiceUrl)), "run the tests under stubs/with-service.sh");
    }
    /// <summary>Records what the installer would: the customer and one flag per installed product.</summary>
    static void Install(string userNo, params Tuple<string, long>[] products) {
        // Passing false means an absent key raises no error. Deleting the whole tree also clears
        // the Shown subkey, so identifiers shown in earlier runs do not hide items.
        Registry.CurrentUser.DeleteSubKeyTree(@"Software\DXNotifications", false);
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\DXNotifications")) {
            key.SetValue("UserNo", userNo);
        }
        Registry.LocalMachine.DeleteSubKeyTree(@"Software\DXProducts", false);
        foreach (var product in products) {
            // Products of one version share a subkey, and each gets its own value named after its
            // flag. For example, 19.1 with 8 and 4 gives values Product8 and Product4, which
            // DXProducts ORs into the mask 12; QWord keeps the full 64-bit width.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\DXProducts\" + product.Item1)) {
                key.SetValue("Product" + product.Item2, product.Item2, RegistryValueKind.QWord);
            }
        }
    }
    static IClientNotification[] Ask(ClientInfo clientInfo) {
        TaskCompletionSource<IClientNotification[]> answer = new TaskCompletionSource<IClientNotification[]>();
        // SetResult serves as the callback: the answer may arrive on another thread and releases
        // the wait below, and a second call would throw.
        new DXClientNotificationWebService().CheckForNotificationsAsync(clientInfo, answer.SetResult);
        // The 30 s cap makes a missing answer fail the test instead of hanging it.
        Assert.True(answer.Task.Wait(30000), "no answer");
        return answer.Task.Result;
    }

    [Fact]
    public void CheckForNotificationsGetsTheItemsOfTheInstalledProducts() {
        Install("C-7", Tuple.Create("19.1", 8L), Tuple.Create("19.1", 4L), Tuple.Create("20.2", 2L));
        IClientNotification[] notifications = Ask(new ClientInfo() { UserNo = "C-7" });
        Assert.Equal(new[] { "102", "103", "104" }, notifications.Select(n => n.Identifier));
        Assert.All(notifications, n => Assert.False(Assert.IsType<ClientNotification>(n).IsTransient));
        Assert.Equal("https://localhost/tips/charts", notifications[1].ActionUrl);

        // Without client info the request carries no products: only the items for everyone.
        Assert.Equal(new[] { "104" }, Ask(null).Select(n => n.Identifier));
    }

    [Fact]
    public void CheckForNotificationsGivesAnEmptyArrayWhenTheServiceIsUnreachable() {
        string serviceUrl = Environment.GetEnvironmentVariable(StrServiceUrl);
        try {
            // Points the client at an address where the request fails; the callback must still be
            // called, with an empty array.
            Environment.SetEnvironmentVariable(StrServiceUrl, "https://localhost:1/VSNotifications.asmx");
            Assert.Empty(Ask(new ClientInfo() { UserNo = "C-7" }));
        } finally {
            // The variable is process-wide, so it is restored for the tests that follow.
            Environment.SetEnvironmentVariable(StrServiceUrl, serviceUrl);
        }
    }

    [Fact]
    public async Task StartShowsTheNotificationsOnceAcrossSessionsAndStopUnhooksClicks() {
        Install("C-7", Tuple.Create("19.1", 1L), Tuple.Create("20.2", 2L));
        IDXVSNotificationServiceFactory factory = new DXVSNotificationServiceFactory();
        // Stop on a service that was never started must not throw.
        factory.CreateDXVSNotificationService().Stop();

        VsServiceProvider ide = new VsServiceProvider();
        UserNotificationManager hub = HubTests.GetHub(ide);
        IDXVSNotificationService service = factory.CreateDXVSNotificationService();
        service.Start(ide);
        // Polls for up to 30 s (150 × 200 ms) until the three expected entries have arrived.
        for (int i = 0; i < 150 && hub.GetAllNotifications().Length < 3; i++) {
            Thread.Sleep(200);
        }
        UserNotification[] entries = hub.GetAllNotifications();
        Assert.Equal(new[] { "Grid update", "Reporting webinar", "Support" }, entries.Select(e => e.Title));
        // While the service runs, the click is handled and answers true; after Stop, the same
        // entry's click answers false.
        Assert.True(await hub.Click(entries[2]));
        service.Stop();
        Assert.False(await hub.Click(entries[2]));

        // A new session on the same registry: everything was shown already.
        VsServiceProvider nextIde = new VsServiceProvider();
        // Same registry, so the Shown key already holds all three identifiers and nothing new
        // should reach this hub.
        factory.CreateDXVSNotificationService().Start(nextIde);
        // A fixed wait, since an empty hub gives no count to poll for.
        Thread.Sleep(3000);
        Assert.Empty(HubTests.GetHub(nextIde).GetAllNotifications());
        // The second session leaves the first session's hub untouched.
        Assert.Equal(3, hub.GetAllNotifications().Length);
    }
}
