/*
 * Holds rows of untyped values for display. ParamRow carries one parameter's menu path, value,
 * limits, default, step and write entry, and DeviceRow carries a device's identifying and version
 * fields.
 */
using System;
using Microsoft.Win32;

namespace DORRIFEN.Utilities
{
    class ParamRow
    {
        public Object Menu1 { get; set; }
        public Object Menu2 { get; set; }
        public Object Menu3 { get; set; }
        public Object Param { get; set; }
        public Object Value { get; set; }
        public Object Min { get; set; }
        public Object Max { get; set; }
        public Object Default { get; set; }
        public Object Step { get; set; }
        public Object Write { get; set; }


        /// <summary>
        /// Appends a space and the unit to Value, Min, Max and Default, skipping any that are null
        /// and leaving the other properties untouched. For example, Value 5 with unit "V" becomes
        /// the string "5 V". The properties become strings and each call appends again, so a second
        /// call with "V" gives "5 V V". A null unit changes nothing.
        /// </summary>
        public void ApplyUnit(String unit)
        {
            if (unit != null)
            {
                if (this.Value != null)
                {
                    String strValue = this.Value.ToString();
                    strValue += " " + unit.ToString();
                    this.Value = strValue;
                }
                if (this.Min != null)
                {
                    String strValue = this.Min.ToString();
                    strValue += " " + unit.ToString();
                    this.Min = strValue;
                }
                if (this.Max != null)
                {
                    String strValue = this.Max.ToString();
                    strValue += " " + unit.ToString();
                    this.Max = strValue;
                }

                if (this.Default != null)
                {
                    String strValue = this.Default.ToString();
                    strValue += " " + unit;
                    this.Default = strValue;
                }
            }
        }
    }

    class DeviceRow
    {
        public Object DevName { get; set; }
        public Object OEMInfo { get; set; }
        public Object Model { get; set; }
        public Object ManDate { get; set; }
        public Object SerialNo { get; set; }
        public Object HWVer { get; set; }
        public Object SWVer { get; set; }
        public Object StMgr { get; set; }
    }
}
