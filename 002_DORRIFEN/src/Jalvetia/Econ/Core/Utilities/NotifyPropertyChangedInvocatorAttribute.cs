using System;

namespace Jalvetia.Econ.Core.Utilities
{
    /// <summary>
    /// Marks the method that raises PropertyChanged, for code analysis.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
