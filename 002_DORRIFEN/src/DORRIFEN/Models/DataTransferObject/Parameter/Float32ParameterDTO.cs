/*
 * Typed view of a 32-bit float parameter. Each set of ActualValue stores the boxed value in the
 * base and refreshes ActualValueAsString: the value is formatted in the current culture, then
 * passed through ParamHelper.FormatText with the parameter.
 */
using System.Globalization;

using Jalvetia.Econ.Core.DataModel;
using Jalvetia.econ.Core.Utilities;

namespace DORRIFEN.Models.DataTransferObject.Parameter
{
    public class Float32ParameterDTO : BaseParameterDTO
    {
        public Float32ParameterDTO(BaseParameter parameter) : base(parameter)
        {
            Parameter = parameter.AsType<Float32Parameter>();
            ActualValue = Parameter.AsType<Float32Parameter>().ActualValue;
        }

        public new float ActualValue
        {
            // Unboxing needs a boxed float, so a value of another type stored through the base
            // property throws InvalidCastException.
            get => (float)base.ActualValue;
            set
            {
                base.ActualValue = value;
                ActualValueAsString = ParamHelper.FormatText(value.ToString(CultureInfo.CurrentCulture), Parameter);
            }
        }
    }
}
