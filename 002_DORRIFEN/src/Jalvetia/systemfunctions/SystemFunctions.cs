// System functions (guided service procedures): each function runs through steps with texts,
// buttons and the steps that follow them.
namespace jalvetia.systemfunctions
{
    [global::ProtoBuf.ProtoContract(Name = @"SystemFunctionData")]
    public partial class SystemFunctionData : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"SystemFunctions")]
        public global::System.Collections.Generic.List<SystemFunction> SystemFunctions { get; } = new global::System.Collections.Generic.List<SystemFunction>();

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"SystemFunction")]
    public partial class SystemFunction : global::System.ComponentModel.INotifyPropertyChanged, global::System.IDisposable, global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"Guid")]
        public uint Guid { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"SystemFunctionStep")]
    public partial class SystemFunctionStep : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"Guid")]
        public uint Guid { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"TextDisplayGuidRef")]
        public uint TextDisplayGuidRef { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"Button1Type")]
        public uint Button1Type
        {
            get { return __pbn__Button1Type.GetValueOrDefault(); }
            set { __pbn__Button1Type = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool Button1TypeSpecified
        {
            get { return __pbn__Button1Type != null; }
            set { if (!value) __pbn__Button1Type = null; else if (__pbn__Button1Type == null) __pbn__Button1Type = Button1Type; }
        }
        public bool ShouldSerializeButton1Type() => __pbn__Button1Type != null;
        public void ResetButton1Type() => __pbn__Button1Type = null;
        private uint? __pbn__Button1Type;

        [global::ProtoBuf.ProtoMember(4, Name = @"Button1TextDisplayGuidRef")]
        public uint Button1TextDisplayGuidRef { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"Button2Type")]
        public uint Button2Type
        {
            get { return __pbn__Button2Type.GetValueOrDefault(); }
            set { __pbn__Button2Type = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool Button2TypeSpecified
        {
            get { return __pbn__Button2Type != null; }
            set { if (!value) __pbn__Button2Type = null; else if (__pbn__Button2Type == null) __pbn__Button2Type = Button2Type; }
        }
        public bool ShouldSerializeButton2Type() => __pbn__Button2Type != null;
        public void ResetButton2Type() => __pbn__Button2Type = null;
        private uint? __pbn__Button2Type;

        [global::ProtoBuf.ProtoMember(6, Name = @"Button2TextDisplayGuidRef")]
        public uint Button2TextDisplayGuidRef { get; set; }

        [global::ProtoBuf.ProtoMember(7, Name = @"NextStep1GuidRef")]
        public uint NextStep1GuidRef { get; set; }

        [global::ProtoBuf.ProtoMember(8, Name = @"NextStep2GuidRef")]
        public uint NextStep2GuidRef { get; set; }

        [global::ProtoBuf.ProtoMember(9, Name = @"Data")]
        public uint Data { get; set; }

        [global::ProtoBuf.ProtoMember(10, Name = @"AccessMode")]
        public uint AccessMode { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    public partial class SystemFunctionData
    {
        /// <summary>
        /// The function with this Guid, or null.
        /// </summary>
        public SystemFunction GetSystemFunction(uint guid)
        {
            return SystemFunctions.Find(function => function.Guid == guid);
        }
    }

    public partial class SystemFunction
    {
        private SystemFunctionStep _currentStep;

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The step the function is at; views bind to it.
        /// </summary>
        public SystemFunctionStep CurrentStep
        {
            get { return _currentStep; }
            set
            {
                _currentStep = value;
                PropertyChanged?.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs("CurrentStep"));
            }
        }

        public void Dispose()
        {
            PropertyChanged = null;
            _currentStep = null;
        }
    }

    public partial class SystemFunctionStep
    {
        /// <summary>
        /// State the step was left with (set when it is executed).
        /// </summary>
        public int StepState { get; set; }

        /// <summary>
        /// The step's text as shown.
        /// </summary>
        public string StepText { get; set; }
    }
}
