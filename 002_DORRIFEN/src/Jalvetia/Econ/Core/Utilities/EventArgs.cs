using System;

namespace Jalvetia.Econ.Core.Utilities
{
    /// <summary>
    /// Event arguments that carry one value.
    /// </summary>
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
