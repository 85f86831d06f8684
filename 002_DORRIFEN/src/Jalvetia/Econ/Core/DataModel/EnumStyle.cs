namespace Jalvetia.Econ.Core.DataModel
{
    internal enum EnumStyle
    {
        /// <summary>
        /// Undefined is 0; the remaining members count up implicitly from 1.
        /// </summary>
        Undefined = 0,
        EnumeratorGuid,
        AutoCounted,
        AutoBitSet,
        Discrete,
        /// <summary>
        /// The style a meta enum has when its definition names none: a plain enum of enumerator GUIDs.
        /// </summary>
        Normal = EnumeratorGuid
    }
}
