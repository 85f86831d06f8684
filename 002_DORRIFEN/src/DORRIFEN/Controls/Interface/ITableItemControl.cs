using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Controls.Interface
{
    /// <summary>
    /// A cell of the parameter table; it shows the value of ParameterData.
    /// </summary>
    public interface ITableItemControl
    {
        BaseParameter ParameterData { get; set; }
    }
}
