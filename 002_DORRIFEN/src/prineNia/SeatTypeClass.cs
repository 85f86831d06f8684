using System;
using System.Linq;
using Jalvetia.Econ.Core.DataModel;

namespace prineNia
{
    /// <summary>
    /// Used to present an A/O parameter on DataGrid
    /// </summary>
    public class X1SeatTypeBin
    {
        public BinParameterType Paramtype { get; set; }
    }

    /// <summary>
    /// Used to present an enum parameter on DataGrid
    /// </summary>
    public class X1SeatTypeEnum : X1SeatType
    {
        /// <summary>
        /// ActualSelection reads and writes this field directly, so setting it raises only
        /// "ActualSelection", never "ActualValue".
        /// </summary>
        private uint _ActualValue;

        /// <summary>
        /// Paramtype seen as the enum parameter type it must be for the selection.
        /// </summary>
        public EnumParameterType EnumParamTypeRef
        {
            get { return Paramtype as EnumParameterType; }
            set { Paramtype = value; }
        }

        public uint ActualValue
        {
            get { return _ActualValue; }
            set
            {
                if (ActualValue != value)
                {
                    _ActualValue = value;
                    OnPropertyChanged("ActualValue");
                }
            }
        }

        public string ActualSelection
        {
            get {
                    EnumParameterType etype = (Paramtype as EnumParameterType);

                    // The stored number is used as a position in the current-language wording
                    // list, so it must be below that list's length or the lookup throws.
                    if (etype != null) return etype.EnumDispTypeRef.ActLangEtors.ToList()[(int)_ActualValue];
                    else return "  ";
                }

            set
            {
                if (ActualSelection != value)
                {
                    EnumParameterType etype = (Paramtype as EnumParameterType);

                    // Wording not found in the list (IndexOf -1) keeps the stored number, so the next
                    // read still finds its wording.
                    int index = etype != null ? etype.EnumDispTypeRef.ActLangEtors.ToList().IndexOf(value) : -1;
                    if (index >= 0) _ActualValue = (uint)index;

                    // The change is raised even when Paramtype is not an enum parameter and the
                    // stored number stayed the same.
                    OnPropertyChanged("ActualSelection");
                }
            }
        }

    }

    /// <summary>
    /// Generic (also F16) parameter on DataGrid
    /// </summary>
    public class X1SeatTypeF32 : X1SeatType
    {
        private float _ActualValue;

        public float ActualValue
        {
            get { return _ActualValue; }
            set
            {
                if (ActualValue != value)
                {
                    Float32ParameterType ptype = (Paramtype as Float32ParameterType);

                    // Clamping happens after the equality check, so a clamped value still raises a
                    // change even if it equals the stored one.
                    if (ptype != null)
                        if (value > ptype.AbsoluteMaximum) value = ptype.AbsoluteMaximum;

                    if (ptype != null)
                        if (value < ptype.AbsoluteMinimum) value = ptype.AbsoluteMinimum;

                    _ActualValue = value;
                    OnPropertyChanged("ActualValue");
                }
            }
        }

    }
}
