/*
 * Starts the monitoring model's log on a temporary file with one scaled number and one enum value,
 * then pumps the WPF dispatcher so the log's timer can tick. It then stops the log and checks the
 * header, the column line and every data line. It also checks that nothing is appended after the
 * stop.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Threading;
using DORRIFEN.Models.Monitoring;
using DORRIFEN.ViewModels.Main;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Resource.Localization;
using NUnit.Framework;

namespace DORRIFEN.WpfTests.Screens
{
    /// <summary>
    /// The monitoring log: a header, then one tab-separated line of the monitored values per tick
    /// of its dispatcher timer, until it is stopped.
    /// </summary>
    [TestFixture]
    public class MonitoringLogFileTest
    {
        /// <summary>
        /// Pushes a nested dispatcher frame that runs queued work and timers on this thread until a
        /// one-shot timer ends it after the given time. Without it no timer tick would run inside
        /// the test.
        /// </summary>
        private static void RunDispatcher(int milliseconds)
        {
            var frame = new DispatcherFrame();
            var end = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(milliseconds) };
            end.Tick += (sender, e) => { end.Stop(); frame.Continue = false; };
            end.Start();
            Dispatcher.PushFrame(frame);
        }

        [Test]
        public void TheLogWritesTheMonitoredValuesScaledOnEachTickUntilStopped()
        {
            // With invariant culture, "1.5" is parsed and printed with a dot, as the expected
            // "1.50" needs.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            string path = Path.Combine(Path.GetTempPath(), "monlog" + Guid.NewGuid().ToString("N") + ".txt");
            var model = new MonitoringModel(null, (MainWindowViewModel)RuntimeHelpers.GetUninitializedObject(typeof(MainWindowViewModel)));
            model.MonitoredParameterList.Add(new MonitoredParameter { Name = "Speed", Scale = Float32Kind.PfloatIf2, EnumList = new string[0], Value = "1.5" });
            // Value "1" indexes EnumList, so the log is expected to write "On".
            model.MonitoredParameterList.Add(new MonitoredParameter { Name = "Mode", EnumList = new[] { "Off", "On" }, Value = "1" });

            // 10 ms is raised to the 50 ms minimum; a second log is refused while one runs.
            Assert.IsTrue(model.StartMonitoringLogFile(path, 10));
            Assert.IsFalse(model.StartMonitoringLogFile(path + ".2", 100));
            // 400 ms at the 50 ms minimum leaves room for several ticks; at least two data lines
            // are asserted.
            RunDispatcher(400);
            model.StopMonitoringLogFile();
            string[] lines = File.ReadAllLines(path);
            // Pumping again after the file was read lets a late tick show up as extra lines, which
            // the final line count check would catch.
            RunDispatcher(200);

            Assert.IsFalse(model.MonitoringLogFileOn);
            StringAssert.StartsWith(AppResources.Txt_LogStart + ":", lines[0]);
            Assert.AreEqual(AppResources.Txt_Time + " \tSpeed\tMode", lines[1]);
            Assert.GreaterOrEqual(lines.Length, 4);
            Assert.IsTrue(lines.Skip(2).All(line => line.EndsWith(" \t1.50\tOn")), string.Join(Environment.NewLine, lines));
            Assert.AreEqual(lines.Length, File.ReadAllLines(path).Length);
            File.Delete(path);
        }
    }
}
