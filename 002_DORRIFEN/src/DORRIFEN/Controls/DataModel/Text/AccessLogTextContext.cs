namespace DORRIFEN.Controls.DataModel.Text
{
    /// <summary>
    /// Captions of the access and change log, set from the resources before the view binds.
    /// </summary>
    public class AccessLogTextContext
    {
        public string Txt_AccessLogHeader { get; set; }

        public string Txt_ChangeLogHeader { get; set; }

        public string Txt_ColumnGuid { get; set; }

        public string Txt_ColumnNewVal { get; set; }

        public string Txt_ColumnOldVal { get; set; }

        public string Txt_ColumnParam { get; set; }

        public string Txt_ColumnTime { get; set; }

        public string Txt_ColumnTimestamp { get; set; }

        public string Txt_ColumnUser { get; set; }

        public string Txt_GroupByParam { get; set; }

        public string Txt_GroupByUser { get; set; }
    }
}
