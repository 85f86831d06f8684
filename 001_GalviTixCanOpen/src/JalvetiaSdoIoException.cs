/*
 * Defines an exception for SDO I/O failures that can carry an unsigned numeric result code
 * alongside its message.
 */
using System;

namespace GalviTix.CanOpen
{
    [Serializable]
    public class JalvetiaSdoIoException : Exception
    {
        private uint result;

        protected JalvetiaSdoIoException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// This is the only constructor that sets the result code; every other constructor leaves
        /// Result at 0.
        /// </summary>
        public JalvetiaSdoIoException(string message, uint result) : base(message)
        {
            Result = result;
        }

        public JalvetiaSdoIoException(string message, Exception inner) : base(message, inner)
        {
        }

        public JalvetiaSdoIoException(string message) : base(message)
        {
        }

        public JalvetiaSdoIoException()
        {
        }


        /// <summary>
        /// Result can also be reassigned after construction through its public setter.
        /// </summary>
        public uint Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
            }
        }
    }
}
