namespace DORRIFEN.Controls.DataModel.Text
{
    /// <summary>
    /// Captions of the system clock settings, set from the resources before the view binds.
    /// </summary>
    public class ClockSettingTextContext
    {
        public string Txt_PCTime { get; set; }

        public string Txt_SetActualTime { get; set; }

        public string Txt_Time { get; set; }

        public string Txt_Date { get; set; }

        public string Txt_SetCurrentPCTime { get; set; }

        public string Txt_ManTimSet { get; set; }

        public string Txt_GetActualSystemTime { get; set; }
    }
}
