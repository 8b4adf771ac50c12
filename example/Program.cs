// The host's part, as the IDE's package does it: load the library's service through its factory,
// start it with the IDE's service provider (here the stand-in from stubs/), and act on the entries
// it puts in the notification hub as a user would.
using DevExpress.Notifications.Client;
using Microsoft.Internal.VisualStudio.UserNotifications;
using Microsoft.VisualStudio.Shell.StandIn;
using System;
using System.Linq;
using System.Threading;

static class Program {
    static int Main() {
        VsServiceProvider serviceProvider = new VsServiceProvider();
        IVsUserNotificationService hubService = (IVsUserNotificationService)serviceProvider.GetService(typeof(SVsUserNotificationService));
        UserNotificationManager hub = (UserNotificationManager)hubService.GetNotificationManagerAsync().Result;

        // The factory is internal: a package loading this assembly creates it by reflection.
        Type factoryType = typeof(IDXVSNotificationServiceFactory).Assembly.GetType("DevExpress.Notifications.Client.DXVSNotificationServiceFactory");
        IDXVSNotificationServiceFactory factory = (IDXVSNotificationServiceFactory)Activator.CreateInstance(factoryType, true);
        IDXVSNotificationService service = factory.CreateDXVSNotificationService();
        service.Start(serviceProvider);

        UserNotification[] entries = WaitForEntries(hub);
        Console.WriteLine("The hub holds {0} notifications:", entries.Length);
        foreach (UserNotification entry in entries) {
            Console.WriteLine("  {0}: {1} [{2}]", entry.Title, entry.Description, entry.Context);
        }
        UserNotification webEntry = entries.FirstOrDefault(e => ((string)e.Context).StartsWith("https:"));
        if (webEntry != null) {
            Console.WriteLine("Click '{0}' ({1}): {2}", webEntry.Title, webEntry.Context, hub.Click(webEntry).Result);
        }
        UserNotification otherEntry = entries.FirstOrDefault(e => !((string)e.Context).StartsWith("http"));
        if (otherEntry != null) {
            Console.WriteLine("Click '{0}' ({1}): {2}", otherEntry.Title, otherEntry.Context, hub.Click(otherEntry).Result);
        }
        UserNotification dismissed = entries.Except(new[] { webEntry, otherEntry }).FirstOrDefault();
        if (dismissed != null) {
            Console.WriteLine("Dismiss '{0}': {1}; {2} left in the hub", dismissed.Title, hub.Dismiss(dismissed).Result, hub.GetAllNotifications().Length);
        }
        service.Stop();
        Console.WriteLine("Stopped.");
        return entries.Length > 0 ? 0 : 1;
    }

    /// <summary>
    /// The web service answers on another thread: waits up to 15 s for the hub to fill, until its
    /// count holds still.
    /// </summary>
    static UserNotification[] WaitForEntries(UserNotificationManager hub) {
        int count = 0;
        for (int i = 0; i < 75; i++) {
            Thread.Sleep(200);
            UserNotification[] entries = hub.GetAllNotifications();
            if (entries.Length > 0 && entries.Length == count) {
                return entries;
            }
            count = entries.Length;
        }
        return hub.GetAllNotifications();
    }
}
