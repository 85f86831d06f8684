using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using DORRIFEN.Tests.Comm;
using DORRIFEN.ViewModels.Fullscreen.Settings;
using NUnit.Framework;

namespace DORRIFEN.Tests.Screens
{
    /// <summary>
    /// The system clock screen's view model on the simulated X1 on CAN, through GobexHandler. Its
    /// constructor reads the Windows short time pattern from kernel32 and starts the read timer, so
    /// the view model is made without it, and its manual write (what WriteDateTimeManualCommand runs)
    /// is called by name.
    /// </summary>
    [TestFixture]
    public class SystemClockTest
    {
        private const uint DaysGuid = 2178940929, MillisecondsGuid = 2178940930;

        [Test]
        public void AManualTwelveHourTimeIsWrittenToTheDeviceAndReadBack()
        {
            using var sim = new SimCanGobex();
            sim.Node.Gobex.SetValue(DaysGuid, BitConverter.GetBytes(0));
            sim.Node.Gobex.SetValue(MillisecondsGuid, BitConverter.GetBytes(0));
            var viewModel = (SystemClockSettingsViewModel)RuntimeHelpers.GetUninitializedObject(typeof(SystemClockSettingsViewModel));
            viewModel.Is24HFormat = false;
            viewModel.DateSetting = new DateTime(2025, 3, 14);
            viewModel.HourSetting = "03";
            viewModel.MinuteSetting = "45";
            viewModel.TimePeriodIndex = 1;

            typeof(SystemClockSettingsViewModel).GetMethod("WriteDateTimeManual", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(viewModel, null);
            for (var i = 0; i < 50 && BitConverter.ToInt32(sim.Node.Gobex.GetValue(MillisecondsGuid), 0) == 0; i++)
            {
                Thread.Sleep(100);
            }

            Assert.AreEqual((new DateTime(2025, 3, 14) - new DateTime(1984, 1, 1)).Days, BitConverter.ToInt32(sim.Node.Gobex.GetValue(DaysGuid), 0));
            Assert.AreEqual((15 * 60 + 45) * 60000, BitConverter.ToInt32(sim.Node.Gobex.GetValue(MillisecondsGuid), 0));
            viewModel.ReadSystemDateTime();
            Assert.AreEqual(new DateTime(2025, 3, 14, 15, 45, 0), viewModel.ChairTime);
        }

        [Test]
        public void AClockTheDeviceDoesNotGiveLeavesTheShownTimeAsItWas()
        {
            using var sim = new SimCanGobex();
            var viewModel = (SystemClockSettingsViewModel)RuntimeHelpers.GetUninitializedObject(typeof(SystemClockSettingsViewModel));
            viewModel.ChairTime = new DateTime(2025, 3, 14, 15, 45, 0);

            viewModel.ReadSystemDateTime();

            Assert.AreEqual(new DateTime(2025, 3, 14, 15, 45, 0), viewModel.ChairTime);
        }
    }
}
