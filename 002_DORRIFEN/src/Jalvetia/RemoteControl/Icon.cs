/*
 * Serializable value pairing an icon type with a text label; both stay settable after
 * construction.
 */
using System;

namespace Jalvetia.RemoteControl
{
    [Serializable]
    public class Icon
    {
        public Icon(IconType type, string label)
        {
            Type = type;
            Label = label;
        }

        /// <summary>
        /// Chains to the two-argument constructor, so Label starts empty rather than null.
        /// </summary>
        public Icon(IconType type) : this(type, string.Empty) { }

        public string Label { get; set; }
        public IconType Type { get; set; }
    }
}
