/*
 * Typed view of a 32-bit integer parameter. Each set of ActualValue stores the boxed value in the
 * base and refreshes ActualValueAsString, formatted in the current culture and passed through
 * ParamHelper.FormatText.
 */
using System.Globalization;

using Jalvetia.Econ.Core.DataModel;
using Jalvetia.econ.Core.Utilities;

namespace DORRIFEN.Models.DataTransferObject.Parameter
{
    public class Int32ParameterDTO : BaseParameterDTO
    {
        public Int32ParameterDTO(BaseParameter parameter) : base(parameter)
        {
            Parameter = parameter.AsType<Int32Parameter>();
            ActualValue = Parameter.AsType<Int32Parameter>().ActualValue;
        }

        public new int ActualValue
        {
            // Unboxing needs a boxed int, so a value of another type stored through the base
            // property throws InvalidCastException.
            get => (int)base.ActualValue;
            set
            {
                base.ActualValue = value;
                ActualValueAsString = ParamHelper.FormatText(value.ToString(CultureInfo.CurrentCulture), Parameter);
            }
        }
    }
}
