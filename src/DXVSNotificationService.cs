/*
 * Plugs the notification client into Visual Studio's user notifications. Start schedules
 * StartVsNotificationService on the UI thread at idle priority. That method creates the web
 * service and client info provider, registers a NotificationProvider with the shell, subscribes to
 * its events and starts a notification check. A click opens the notification's context text only
 * when it is an absolute http or https address. Stop detaches the handlers and drops the service
 * and provider.
 */
using DevExpress.Diagnostics;
using DevExpress.Notifications.Client.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Diagnostics;

namespace DevExpress.Notifications.Client {
    public class DXVSNotificationService : IDXVSNotificationService {
        IServiceProvider serviceProvider;
        NotificationService notificationService;
        NotificationProvider notificationProvider;

        void HookProviderEvents() {
            notificationProvider.NotificationClicked += ehNotificationClicked;
            notificationProvider.NotificationDismissed += ehNotificationDismissed;
            notificationProvider.NotificationExpired += ehNotificationExpired;
        }
        void UnHookProviderEvents() {
            notificationProvider.NotificationClicked -= ehNotificationClicked;
            notificationProvider.NotificationDismissed -= ehNotificationDismissed;
            notificationProvider.NotificationExpired -= ehNotificationExpired;
        }
        /// <summary>
        /// The context is first taken as a plain string; if that is null or empty, the text is
        /// pulled from a Visual Studio context object. Any exception, including one from
        /// Process.Start, is logged, and the click is still reported as handled because Result
        /// keeps its default of true.
        /// </summary>
        void ehNotificationClicked(object sender, NotificationEventArgs e) {
            try {
                VsUserNotification notification = e.Notification;
                object context = notification.Context;
                string contextStr = context as string;
                if (string.IsNullOrEmpty(contextStr)) {
                    contextStr = notificationProvider.GetStringContext(context);
                }
                Uri uri;
                if (!string.IsNullOrEmpty(contextStr) && TryGetWebUri(contextStr, out uri)) {
                    Process.Start(uri.AbsoluteUri);
                }
            }catch(Exception ex) {
                Log.SendException(ex);
            }
        }

        static bool TryGetWebUri(string value, out Uri uri) {
            if (!Uri.TryCreate(value, UriKind.Absolute, out uri)) {
                return false;
            }
            return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps;
        }

        /// <summary>
        /// This handler and the expired one are empty, but being subscribed makes
        /// OnNotificationDismissed and OnNotificationExpired return true instead of false.
        /// </summary>
        void ehNotificationDismissed(object sender, NotificationEventArgs e) {
            
        }

        void ehNotificationExpired(object sender, NotificationEventArgs e) {
            
        }

        IClientNotificationWebService LoadClientWebService() {
            IClientNotificationWebServiceFactory factory = new DXClientNotificationWebServiceFactory();
            return factory.CreateClientNotificationWebService();
        }
        IClientInfoProvider LoadClientInfoProvider() {
            IClientInfoProviderFactory factory = new DXClientInfoProviderFactory();
            return factory.CreateClientInfoProvider();
        }
        /// <summary>
        /// If the web service or the info provider is null, nothing is registered, so
        /// notificationService stays null and Stop does nothing. Exceptions are logged, not
        /// rethrown.
        /// </summary>
        void StartVsNotificationService() {
            try {
                IClientNotificationWebService webService = LoadClientWebService();
                if (webService == null) {
                    return;
                }
                IClientInfoProvider clientInfoProvider = LoadClientInfoProvider();
                if (clientInfoProvider == null) {
                    return;
                }
                notificationService = new NotificationService(serviceProvider);
                notificationProvider = new NotificationProvider();

                // Registration must precede any adding, because
                // NotificationService.RegisterProvider also gives the provider the service
                // reference its Add methods use.
                notificationService.RegisterProvider(notificationProvider);
                HookProviderEvents();

                // The UI service is bound to the same provider, so the notifications it shows
                // raise the click events hooked above.
                SimpleServiceProvider simpleServiceProvider = new SimpleServiceProvider();
                simpleServiceProvider.RegisterService<IClientNotificationWebService>(webService);
                simpleServiceProvider.RegisterService<IClientInfoProvider>(clientInfoProvider);
                simpleServiceProvider.RegisterService<IClientNotificationUIService>(new VSClientNotificationUIService(notificationProvider));
                simpleServiceProvider.RegisterService<IClientNotificationStorage>(new RegistryClientNotificationStorage());

                ClientNotificationService service = new ClientNotificationService(simpleServiceProvider);
                service.CheckForNotifications();
            } catch (Exception ex) {
                Log.SendException(ex);
            }
        }
        /// <summary>
        /// The argument is cast to IServiceProvider. Without a task scheduler service nothing is
        /// scheduled, and the real work waits for UI idle time.
        /// </summary>
        public void Start(object serviceProvider) {
            this.serviceProvider = serviceProvider as IServiceProvider;
            IVsTaskSchedulerService scheduler = this.serviceProvider.GetService(typeof(SVsTaskSchedulerService)) as IVsTaskSchedulerService;
            if(scheduler == null) {
                return;
            }
            IVsTaskBody taskBody = VsTaskLibraryHelper.CreateTaskBody(new Action(StartVsNotificationService));
            VsTaskLibraryHelper.CreateAndStartTask(scheduler, VsTaskRunContext.UIThreadIdlePriority, taskBody);
        }

        /// <summary>
        /// Does nothing until the scheduled start has created the service, including when Stop runs
        /// before that task. Handlers are detached before the provider is cleared, since unhooking
        /// needs it.
        /// </summary>
        public void Stop() {
            if(notificationService == null) {
                return;
            }
            UnHookProviderEvents();
            notificationProvider = null;
            notificationService = null;
        }
    }
}
