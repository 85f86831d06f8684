namespace DORRIFEN.Controls.DataModel.Text
{
    /// <summary>
    /// Captions of the battery statistics view, set from the resources before the view binds.
    /// </summary>
    public class BatteryStatisticsTextContext
    {
        public string Btn_StatReset { get; set; }

        public string Txt_EndBdiState { get; set; }

        public string Txt_StartBdiState { get; set; }

        public string Txt_VoltageOverView { get; set; }

        public string Txt_MinVoltage { get; set; }

        public string Txt_MaxVoltage { get; set; }

        public string Txt_Statistics { get; set; }

        public string Txt_UnderVoltageWarningCount { get; set; }

        public string Txt_UnderVoltageErrorCount { get; set; }

        public string Txt_ChargerConnectedCount { get; set; }

        public string Txt_LastDetection { get; set; }
    }
}
