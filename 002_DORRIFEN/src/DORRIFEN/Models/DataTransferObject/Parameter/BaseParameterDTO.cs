/*
 * Wraps a parameter with its value and that value's display text as properties set through
 * SetProperty. The value is read from the parameter once, at construction.
 */
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Models.DataTransferObject.Parameter
{
    public class BaseParameterDTO : BaseModel
    {
        private BaseParameter _parameter;
        private object _actualValue;
        private string _actualValueAsString;

        /// <summary>
        /// A null parameter throws here because ActualValue is read from it. The fields are set
        /// directly, bypassing SetProperty, and ActualValueAsString stays null until a subclass
        /// sets it.
        /// </summary>
        public BaseParameterDTO(BaseParameter parameter)
        {
            _parameter = parameter;
            _actualValue = parameter.ActualValue;
        }

        public BaseParameter Parameter
        {
            get => _parameter;
            set => SetProperty(ref _parameter, value);
        }

        public object ActualValue
        {
            get => _actualValue;
            set => SetProperty(ref _actualValue, value);
        }

        public string ActualValueAsString
        {
            get => _actualValueAsString;
            set => SetProperty(ref _actualValueAsString, value);
        }
    }
}
