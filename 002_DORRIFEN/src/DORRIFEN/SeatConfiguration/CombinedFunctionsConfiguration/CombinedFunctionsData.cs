using System.Collections.ObjectModel;
using System.Linq;
using DORRIFEN.Extensions.Events;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration;
using prineNia;
using Prism.Events;

namespace DORRIFEN.SeatConfiguration.CombinedFunctionsConfiguration
{
    /// <summary>
    /// One row of the combined functions table: the combined function, its name (chosen from the
    /// combined seat functions) and the basic functions it moves.
    /// </summary>
    public class CombinedFunctionsData
    {
        private readonly SeatConfig _seatConfiguration;
        private readonly IEventAggregator _eventAggregator;

        public CombinedFunctionsData(CombinedSeatFunction functionModel, SeatConfig seatConfiguration, IEventAggregator eventAggregator)
        {
            FunctionModel = functionModel;
            _seatConfiguration = seatConfiguration;
            _eventAggregator = eventAggregator;
            References = new ObservableCollection<FunctionReferenceData>(functionModel.basicSeatFunctionReferences.Select(reference => new FunctionReferenceData(reference, seatConfiguration)));
        }

        public CombinedSeatFunction FunctionModel { get; }

        public ObservableCollection<FunctionReferenceData> References { get; }

        public uint PresetId { get; set; }

        /// <summary>
        /// The name of the combined function; choosing one sets the function id and asks for the
        /// validity of the seat configuration to be checked again.
        /// </summary>
        public string Function
        {
            get
            {
                Dependencies.CombinedSeatFunctionIds.TryGetValue(FunctionModel.common.functionId, out var name);
                return name;
            }
            set
            {
                FunctionModel.common.functionId = Dependencies.CombinedSeatFunctionIds.FirstOrDefault(entry => entry.Value == value).Key;
                FunctionModel.common.functionIdSpecified = true;
                _eventAggregator.PublishCheckSeatValidity();
            }
        }

        /// <summary>
        /// True when another combined function of the seat already has the function id.
        /// </summary>
        public bool IsKombinedFunctionUsed(uint functionId)
        {
            return _seatConfiguration != null && _seatConfiguration.combinedSeatFunctions.Any(function => function != FunctionModel && function.common?.functionId == functionId);
        }
    }

    /// <summary>
    /// One basic function a combined function moves.
    /// </summary>
    public class FunctionReferenceData
    {
        private readonly SeatConfig _seatConfiguration;

        public FunctionReferenceData(BasicSeatFunctionReference functionModel, SeatConfig seatConfiguration)
        {
            FunctionModel = functionModel;
            _seatConfiguration = seatConfiguration;
        }

        public BasicSeatFunctionReference FunctionModel { get; }

        /// <summary>
        /// The name of the referenced basic function in this seat configuration.
        /// </summary>
        public string FunctionName
        {
            get
            {
                string name = null;
                _seatConfiguration?.AvailableSeatFunctionIds.TryGetValue(FunctionModel.referencedFunctionId, out name);
                return name;
            }
        }
    }
}
