/*
 * Lets the current thread's dispatcher process its queued work synchronously: DoEvents runs a
 * nested dispatcher frame, and ExitFrames ends it once a Background-priority callback gets its
 * turn.
 */
using System.Security.Permissions;
using System.Windows.Threading;

namespace DORRIFEN.Logic
{
    public static class DispatcherHelper
    {
        [SecurityPermissionAttribute(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            // Background ranks below input and rendering, so queued items of those priorities run
            // before the frame is ended.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);

            try
            {
                Dispatcher.PushFrame(frame);
            }
            catch (System.InvalidOperationException exc)
            {
                Jalvetia.Econ.Core.Utilities.Logging.EconLogger.Log.Error(exc);
            }
        }

        private static object ExitFrames(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;

            return null;
        }
    }
}
