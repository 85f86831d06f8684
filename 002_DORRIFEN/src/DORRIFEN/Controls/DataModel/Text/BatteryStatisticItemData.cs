namespace DORRIFEN.Controls.DataModel.Text
{
    /// <summary>
    /// One cell of the battery statistics grid: a counter of the controller's statistic, or an empty
    /// cell that fills the column.
    /// </summary>
    public class BatteryStatisticItemData
    {
        public int ColumnNumber { get; set; }

        public int RowNumber { get; set; }

        public string ValueText { get; set; }

        public uint ItemValue { get; set; }

        public bool Empty { get; set; }
    }
}
