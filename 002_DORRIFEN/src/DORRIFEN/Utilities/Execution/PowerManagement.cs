/*
 * Keeps the system and display awake by setting the thread execution state, and saves the state
 * that call returns so ResumeSleep can hand it back. DisableSleep must run first, since
 * ResumeSleep passes whatever was last saved.
 */
using Jalvetia.Econ.Core.Utilities.Logging;

namespace DORRIFEN.Utilities.Execution
{
    public class PowerManagement
    {
        private static uint _previousExecutionState;

        public static void DisableSleep()

        {
            // ES_CONTINUOUS | ES_DISPLAY_REQUIRED | ES_SYSTEM_REQUIRED
            _previousExecutionState = NativeMethods.SetThreadExecutionState(0x80000003u);

            if (_previousExecutionState == 0)

            {
                EconLogger.Log.Warn("Set thread execution state failed!");
            }

        }

        public static void ResumeSleep()

        {
            NativeMethods.SetThreadExecutionState(_previousExecutionState);
        }
    }
}
