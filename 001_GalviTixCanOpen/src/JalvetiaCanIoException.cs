/*
 * Exception type for CAN input/output errors, offering the usual message, inner-exception and
 * parameterless constructors plus one for deserialization.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace GalviTix.CanOpen
{
    /// <summary>
    /// Custom Exception Class for CAN IO errors
    /// </summary>
    [Serializable]
    public class JalvetiaCanIoException : Exception
    {
        /// <summary>
        /// Called during deserialization; the base constructor restores the message and inner
        /// exception.
        /// </summary>
        protected JalvetiaCanIoException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException.
        /// </summary>
        public JalvetiaCanIoException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public JalvetiaCanIoException(string message)
            : base(message)
        {
        }
        public JalvetiaCanIoException()
            : base()
        {
        }
    }
}
