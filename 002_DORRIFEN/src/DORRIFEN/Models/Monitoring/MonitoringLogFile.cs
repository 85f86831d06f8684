/*
 * Writes the model's monitored parameter values to a tab-separated text file at a fixed interval.
 * Start clamps the interval, overwrites the file with a start line and a header of parameter
 * names, and starts a DispatcherTimer only if that header write succeeds. Each tick reopens the
 * file for append and writes one row with a millisecond timestamp, and the file is not held open
 * between ticks. Header and rows both walk MonitoredParameterList, so the columns line up only
 * while that list keeps its order and count.
 */
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using Prism.Mvvm;
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Threading;

namespace DORRIFEN.Models.Monitoring
{

    public class MonitoringLogFile : BindableBase
    {
        const char SEPARATOR = '\t';
        MonitoringModel _model;
        string _filename;
        int _interval;
        /// <summary>
        /// Created in each Start; Stop acts on the timer from the latest Start.
        /// </summary>
        DispatcherTimer _logUpdateTimer;

        public MonitoringLogFile(MonitoringModel model)
        {
            _model = model;
        }

        public bool Start(string filename, int interval)
        {
            _filename = filename;
            // The interval is clamped to 50..3000 ms, so 10 becomes 50 and 5000 becomes 3000.
            interval = Math.Min(3000, interval);
            interval = Math.Max(50, interval);
            _interval = interval;
            if (WriteFileHeader())
            {
                StartLogUpdateTimer();

                return true;
            }
            return false;
        }

        public void Stop()
        {
            if (_logUpdateTimer != null)
            {
                _logUpdateTimer.Stop();
            }
        }

        void StartLogUpdateTimer()
        {
            _logUpdateTimer = new DispatcherTimer();
            _logUpdateTimer.Interval = TimeSpan.FromMilliseconds(_interval);
            // A DispatcherTimer raises Tick on the dispatcher thread that created it, so parameter
            // values are read on that thread.
            _logUpdateTimer.Tick += WriteValues;
            _logUpdateTimer.Start();
        }

        bool WriteFileHeader()
        {
            try
            {
                // Append is false, so an existing file at this path is truncated.
                using (TextWriter tw = new StreamWriter(_filename, false))
                {
                    tw.WriteLine(string.Format("{0}: {1}:{2:d/M/yyyy} {3}: {4:HH:mm:ss}",
                        AppResources.Txt_LogStart,
                        AppResources.Txt_Date,
                        DateTime.Now,
                        AppResources.Txt_Time,
                        DateTime.Now)
                            );
                    // The time label heads the first column, and each name is followed by a tab.
                    // Trim then drops the trailing tab.
                    string line = string.Format("{0} {1}", AppResources.Txt_Time, SEPARATOR);
                    foreach (var field in _model.MonitoredParameterList)
                    {
                        line += string.Format("{0}{1}", field.Name, SEPARATOR);
                    }
                    tw.WriteLine(line.Trim());
                    tw.Flush();
                    tw.Close();
                }
                return true;
            }
            catch (Exception e)
            {
                EconLogger.Log.Error("Failed to open monitoring log file: " + e.Message);
                return false;
            }
        }

        void WriteValues(Object sender, EventArgs e)
        {
            try
            {
                // Any failure while writing one tick is swallowed, so that row is lost and the
                // timer keeps running.
                using (TextWriter tw = new StreamWriter(_filename, true))
                {
                    string line = string.Format("{0:HH:mm:ss:fff} {1}", DateTime.Now, SEPARATOR);
                    foreach (var field in _model.MonitoredParameterList)
                    {
                        line += string.Format("{0}{1}", DoScale(field.Value, field.Scale), SEPARATOR);
                    }
                    tw.WriteLine(line.Trim());
                    tw.Flush();
                    tw.Close();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Parses the value with the invariant culture, and unparsable text counts as 0. The four
        /// PfloatIf kinds format to 1–4 decimals, e.g. "3.14159" with PfloatIf2 gives "3.14", using
        /// the current culture's separator. Any other kind returns the raw text unchanged.
        /// </summary>
        string DoScale(string aValue, Float32Kind aScale)
        {
            double value = 0;
            try
            {
                value = Convert.ToDouble(aValue, CultureInfo.InvariantCulture);
            }

            catch
            {

            }
            switch (aScale)
            {
                case Float32Kind.PfloatIf1:
                    return string.Format("{0:0.0}", value);
                case Float32Kind.PfloatIf2:
                    return string.Format("{0:0.00}", value);
                case Float32Kind.PfloatIf3:
                    return string.Format("{0:0.000}", value);
                case Float32Kind.PfloatIf4:
                    return string.Format("{0:0.0000}", value);
            }
            return aValue;
        }
    }
}
