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

        // Field numbers 2-4 are this project's own sequential choice (no published schema).
        [global::ProtoBuf.ProtoMember(2, Name = @"NameGuidRef")]
        public uint NameGuidRef { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"HelpTextGuidRef")]
        public uint HelpTextGuidRef { get; set; }

        /// <summary>
        /// The function's steps; the first one is where the function starts.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"Steps")]
        public global::System.Collections.Generic.List<SystemFunctionStep> Steps { get; } = new global::System.Collections.Generic.List<SystemFunctionStep>();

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

        // Field numbers 11-13 are this project's own sequential choice (no published schema).
        [global::ProtoBuf.ProtoMember(11, Name = @"MonitorGuidRefs")]
        public global::System.Collections.Generic.List<uint> MonitorGuidRefs { get; } = new global::System.Collections.Generic.List<uint>();

        [global::ProtoBuf.ProtoMember(12, Name = @"ParameterValueGuidRefs")]
        public global::System.Collections.Generic.List<uint> ParameterValueGuidRefs { get; } = new global::System.Collections.Generic.List<uint>();

        [global::ProtoBuf.ProtoMember(13, Name = @"ParameterAdjustGuidRefs")]
        public global::System.Collections.Generic.List<uint> ParameterAdjustGuidRefs { get; } = new global::System.Collections.Generic.List<uint>();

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

        private bool _initialized;

        /// <summary>
        /// Raised when a step is entered: the step entered (null when the function ends), the step
        /// left and the state it was left with (the button pressed, 0 at the start).
        /// </summary>
        public event global::System.Action<SystemFunctionStep, SystemFunctionStep, int> StepTriggered;

        /// <summary>
        /// Resolves the steps' references to the parameters, monitor values and texts of the open
        /// model; done once per function.
        /// </summary>
        public void InitializeFirstTime(global::Jalvetia.Econ.Core.DataModel.ModelRoot modelRoot, global::Jalvetia.Econ.Core.DataModel.MonitorRoot monitorRoot, global::Jalvetia.Econ.Core.DataModel.SystemLanguageStorage textContainer)
        {
            if (_initialized)
                return;
            _initialized = true;
            foreach (SystemFunctionStep step in Steps)
            {
                step.Function = this;
                foreach (uint guid in step.MonitorGuidRefs)
                {
                    if (monitorRoot?.GetParameterRef(guid) is global::Jalvetia.Econ.Core.DataModel.BaseMonitorValue monitor)
                        step.MonitorsReferencesList.Add(monitor);
                }
                foreach (uint guid in step.ParameterValueGuidRefs)
                {
                    if (modelRoot?.GetParameterRef(guid) is global::Jalvetia.Econ.Core.DataModel.BaseParameter parameter)
                        step.ParameterValueRefList.Add(parameter);
                }
                foreach (uint guid in step.ParameterAdjustGuidRefs)
                {
                    if (modelRoot?.GetParameterRef(guid) is global::Jalvetia.Econ.Core.DataModel.BaseParameter parameter)
                        step.ParameterAdjustRefList.Add(parameter);
                }
            }
        }

        /// <summary>
        /// Moves to the step with this guid (guid 0 or an unknown guid ends the function).
        /// </summary>
        public void ChangeStep(uint nextStepGuid, int leftWithState)
        {
            SystemFunctionStep oldStep = CurrentStep;
            SystemFunctionStep nextStep = nextStepGuid == 0 ? null : Steps.Find(step => step.Guid == nextStepGuid);
            StepTriggered?.Invoke(nextStep, oldStep, leftWithState);
            CurrentStep = nextStep;
        }

        public void Dispose()
        {
            StepTriggered = null;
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

        public string Button1Text { get; set; }

        public string Button2Text { get; set; }

        /// <summary>
        /// The function the step belongs to (set by SystemFunction.InitializeFirstTime).
        /// </summary>
        public SystemFunction Function { get; set; }

        public global::System.Collections.Generic.List<global::Jalvetia.Econ.Core.DataModel.BaseMonitorValue> MonitorsReferencesList { get; } = new global::System.Collections.Generic.List<global::Jalvetia.Econ.Core.DataModel.BaseMonitorValue>();

        public global::System.Collections.Generic.List<global::Jalvetia.Econ.Core.DataModel.BaseParameter> ParameterValueRefList { get; } = new global::System.Collections.Generic.List<global::Jalvetia.Econ.Core.DataModel.BaseParameter>();

        public global::System.Collections.Generic.List<global::Jalvetia.Econ.Core.DataModel.BaseParameter> ParameterAdjustRefList { get; } = new global::System.Collections.Generic.List<global::Jalvetia.Econ.Core.DataModel.BaseParameter>();

        /// <summary>
        /// The default text of a button type.
        /// </summary>
        public static string GetButtonText(uint buttonType)
        {
            return ((global::jalvetia.ex1.logicalMaster.csrf.SelectorTypes)buttonType).ToString();
        }

        /// <summary>
        /// Builds StepText from the step's text; "{0}", "{1}", ... in it stand for the current values
        /// of the step's monitor values, then of its value parameters.
        /// </summary>
        public void GenerateStepText(global::Jalvetia.Econ.Core.DataModel.SystemLanguageStorage textContainer)
        {
            string text = textContainer?.GetTextFromDictionary(TextDisplayGuidRef) ?? string.Empty;
            var values = new global::System.Collections.Generic.List<global::Jalvetia.Econ.Core.DataModel.BaseParameter>(MonitorsReferencesList);
            values.AddRange(ParameterValueRefList);
            for (int i = 0; i < values.Count; i++)
                text = text.Replace("{" + i + "}", global::System.Convert.ToString(values[i].ActualValue));
            StepText = text;
        }

        /// <summary>
        /// Button 1 pressed: go on to NextStep1GuidRef.
        /// </summary>
        public void TriggerStep1()
        {
            Function?.ChangeStep(NextStep1GuidRef, 1);
        }

        /// <summary>
        /// Button 2 pressed: go on to NextStep2GuidRef.
        /// </summary>
        public void TriggerStep2()
        {
            Function?.ChangeStep(NextStep2GuidRef, 2);
        }
    }
}
