/*
 * Plain string holders with no change notification, so the captions must be set before the view
 * binds, as later assignments do not refresh bound text.
 */
namespace DORRIFEN.Controls.DataModel.Text
{
    /// <summary>
    /// The texts of the controller clock setting.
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
