// Stand-in for the IDE itself, which can't run here: its task scheduler, which runs a task's body
// when the task is started, and its service provider, which hands out the scheduler and the
// notification hub stand-in. Members nobody calls throw NotImplementedException.
using Microsoft.Internal.VisualStudio.UserNotifications;
using Microsoft.VisualStudio.Shell.Interop;
using System;

namespace Microsoft.VisualStudio.Shell.StandIn {
    public class VsServiceProvider : IServiceProvider {
        readonly VsTaskSchedulerService scheduler = new VsTaskSchedulerService();
        readonly UserNotificationService notificationService = new UserNotificationService();

        public object GetService(Type serviceType) {
            if (serviceType == typeof(SVsTaskSchedulerService)) {
                return scheduler;
            }
            if (serviceType == typeof(SVsUserNotificationService)) {
                return notificationService;
            }
            return null;
        }
    }

    /// <summary>
    /// Runs each task's body on the caller's thread when the task is started; this host has no UI
    /// thread to defer it to.
    /// </summary>
    public class VsTaskSchedulerService : IVsTaskSchedulerService {
        public IVsTask CreateTask(uint context, IVsTaskBody taskBody) {
            return new VsTask(taskBody);
        }
        public IVsTask CreateTaskEx(uint context, uint options, IVsTaskBody taskBody, object asyncState) { throw new NotImplementedException(); }
        public IVsTask ContinueWhenAllCompleted(uint context, uint tasks, IVsTask[] dependentTasks, IVsTaskBody taskBody) { throw new NotImplementedException(); }
        public IVsTask ContinueWhenAllCompletedEx(uint context, uint tasks, IVsTask[] dependentTasks, uint options, IVsTaskBody taskBody, object asyncState) { throw new NotImplementedException(); }
        public IVsTaskCompletionSource CreateTaskCompletionSource() { throw new NotImplementedException(); }
        public IVsTaskCompletionSource CreateTaskCompletionSourceEx(uint options, object asyncState) { throw new NotImplementedException(); }
    }

    class VsTask : IVsTask {
        readonly IVsTaskBody body;
        public VsTask(IVsTaskBody body) {
            this.body = body;
        }
        public void Start() {
            object result;
            body.DoWork(this, 0, new IVsTask[0], out result);
        }
        public IVsTask ContinueWith(uint context, IVsTaskBody pTaskBody) { throw new NotImplementedException(); }
        public IVsTask ContinueWithEx(uint context, uint options, IVsTaskBody pTaskBody, object pAsyncState) { throw new NotImplementedException(); }
        public void Cancel() { throw new NotImplementedException(); }
        public object GetResult() { throw new NotImplementedException(); }
        public void AbortIfCanceled() { throw new NotImplementedException(); }
        public void Wait() { throw new NotImplementedException(); }
        public bool WaitEx(int millisecondsTimeout, uint options) { throw new NotImplementedException(); }
        public bool IsFaulted { get { throw new NotImplementedException(); } }
        public bool IsCompleted { get { throw new NotImplementedException(); } }
        public bool IsCanceled { get { throw new NotImplementedException(); } }
        public object AsyncState { get { throw new NotImplementedException(); } }
        public string Description { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    }
}
