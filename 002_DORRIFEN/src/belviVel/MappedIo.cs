// One entry of the MIO mapping table (MappedIoConfig): which input (switch) of which device
// drives which output (function).
namespace belviVel
{
    [global::ProtoBuf.ProtoContract(Name = @"MappedIo")]
    public partial class MappedIo : global::System.ComponentModel.INotifyPropertyChanged, global::System.IDisposable, global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"inputId")]
        public uint inputId { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"outputID")]
        public uint outputID { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"deciveId")]
        public uint deciveId { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"inputType")]
        public bool inputType { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }


    public partial class MappedIo
    {
        private jalvetia.x1meta.FunctionDefinition _functionReference;
        private jalvetia.x1meta.SwitchDefinition _switchReference;

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The function on the output; setting it writes its Guid to outputID (null clears it).
        /// </summary>
        public jalvetia.x1meta.FunctionDefinition FunctionReference
        {
            get { return _functionReference; }
            set
            {
                _functionReference = value;
                outputID = value?.Guid ?? 0;
                OnPropertyChanged("FunctionReference");
            }
        }

        /// <summary>
        /// The switch on the input; setting it writes its Guid to inputId (null clears it).
        /// </summary>
        public jalvetia.x1meta.SwitchDefinition SwitchReference
        {
            get { return _switchReference; }
            set
            {
                _switchReference = value;
                inputId = value?.Guid ?? 0;
                OnPropertyChanged("SwitchReference");
            }
        }

        /// <summary>
        /// The device the input belongs to (not serialized).
        /// </summary>
        public Jalvetia.Econ.Core.DataModel.X1TopoDevice DeviceReference { get; set; }

        public uint FunctionGuid
        {
            get { return outputID; }
        }

        public uint SwitchGuid
        {
            get { return inputId; }
        }

        /// <summary>
        /// A copy of the mapping with the same ids and references and no subscribers.
        /// </summary>
        public MappedIo Clone()
        {
            return new MappedIo
            {
                inputId = inputId,
                outputID = outputID,
                deciveId = deciveId,
                inputType = inputType,
                _functionReference = _functionReference,
                _switchReference = _switchReference,
                DeviceReference = DeviceReference
            };
        }

        public void Dispose()
        {
            PropertyChanged = null;
            _functionReference = null;
            _switchReference = null;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
