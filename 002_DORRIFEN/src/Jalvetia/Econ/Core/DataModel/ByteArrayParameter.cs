/*
 * Holds a parameter whose value is a byte array. It gives typed views over the base class's actual
 * and pending-write values and keeps a connect value in this class. The copy constructor, which
 * Clone uses, and GetValues copy array contents into fresh arrays rather than sharing the source's
 * buffers. Refresh only re-raises the change notice for the actual value.
 */
using System;
using System.Linq;
using Jalvetia.Drarodex.Output;

namespace Jalvetia.Econ.Core.DataModel
{
    public class ByteArrayParameter : BaseParameter
    {
        private BinParameterType _ParameterType;

        /// <summary>
        /// Starts as a one-byte array, so ConnectValue is not null before it is first set.
        /// </summary>
        protected byte[] _ConnectValue = new byte[1];

        public ByteArrayParameter(ByteArrayParameter oldParam)
            :base(oldParam)
        {
            _ParameterType = oldParam._ParameterType;
            // Each copy uses the source array's length as the byte count, and a null source array
            // throws here.
            ActualValue = new byte[oldParam.ActualValue.Length];
            Buffer.BlockCopy(oldParam.ActualValue, 0, ActualValue, 0, ActualValue.Length);

            _ConnectValue = new byte[oldParam._ConnectValue.Length];
            Buffer.BlockCopy(oldParam._ConnectValue, 0, _ConnectValue, 0, _ConnectValue.Length);
        }

        public ByteArrayParameter()
        {

            DataType = ParameterDataType.ByteArray;
            _ParameterType = new BinParameterType();
            _ParameterType.AccessMode = EAccessMode.EE_ACCESS_MODE_ALWAYS;
            ActualValue = new byte[1];
            PendingWriteValue = new byte[1];
        }

        public new byte[] PendingWriteValue
        {
            // Casts the object held by the base class, so a stored value that is not a byte array
            // throws InvalidCastException on read.
            get { return (byte[])base.PendingWriteValue; }
            set { base.PendingWriteValue = value; }
        }

        public byte[] ConnectValue
        {
            get { return _ConnectValue; }
            set { _ConnectValue = value; }
        }

        public new byte[] ActualValue
        {
            get { return (byte[])base.ActualValue; }
            set { base.ActualValue = value; }
        }

        public BinParameterType ParameterType
        {
            get { return _ParameterType; }
            set { _ParameterType = value; }
        }

        public override void GetValues(BaseParameter param)
        {
            // Throws InvalidCastException if param is not a ByteArrayParameter.
            ByteArrayParameter bParam = (ByteArrayParameter)param;

            // .Net emulator bug requires a deep copy
            ActualValue = bParam.ActualValue.Select<byte, byte>(b => b).ToArray<byte>();
            PendingWriteValue = bParam.PendingWriteValue.Select<byte, byte>(b => b).ToArray<byte>();
            ConnectValue = bParam.ActualValue.Select<byte, byte>(b => b).ToArray<byte>();
        }

        public override BaseParameter Clone()
        {
            return new ByteArrayParameter(this);
        }

        public override void Refresh()
        {
            OnPropertyChanged("ActualValue");
        }
    }
}
