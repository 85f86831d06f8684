using System;
using System.Collections.Generic;
using Core.Logic.XPAHandler.Data;
using galvitix.econ.Core.Utilities;
using Jalvetia.Econ.Core.DataModel;

namespace Core.Logic.XPAHandler.Logic
{
    /// <summary>
    /// Implements the parameter handling of the row data value read from Economizer.
    /// </summary>
    public static class ParameterBlockDataProvider
    {
        #region *** methods ***
        
        /// <summary>
        /// convert parameter value data to stream
        /// </summary>
        /// <param name="aParameterValueDataContainer">parameter value data container</param>
        /// <returns>stream of parameter value data</returns>
        public static byte[] ParameterValueDataToStream(ParameterValueDataContainer aParameterValueDataContainer)
        {
            var ms = new System.IO.MemoryStream();
            ProtoBuf.Serializer.Serialize(ms, aParameterValueDataContainer);
            return ms.ToArray();
        }

        /// <summary>
        /// convert parameter value data to stream
        /// </summary>
        /// <param name="aPatchParameterValueDataContainer">patch parameter value data container</param>
        /// <returns>stream of patch parameter value data</returns>
        public static byte[] PatchParameterValueDataToStream(PatchParameterValueDataContainer aPatchParameterValueDataContainer)
        {
            var ms = new System.IO.MemoryStream();
            ProtoBuf.Serializer.Serialize(ms, aPatchParameterValueDataContainer);
            return ms.ToArray();
        }

        /// <summary>
        /// Convert a stream from Economizer into a param value data container
        /// </summary>
        /// <param name="aParameterValueDataStream">stream from Economizer</param>
        /// <returns>param value data container</returns>
        public static ParameterValueDataContainer ParameterValueDataFromStream(byte[] aParameterValueDataStream)
        {
            // A null argument throws in the MemoryStream constructor. An empty array deserialises
            // to a container with default members, so the block lists may be null.
            var ms = new System.IO.MemoryStream(aParameterValueDataStream);
            return ProtoBuf.Serializer.Deserialize<ParameterValueDataContainer>(ms);
        }
        
        /// <summary>
        /// Convert a stream from Economizer into a param value data container
        /// </summary>
        /// <param name="aPatchParameterValueDataStream">stream from Economizer</param>
        /// <returns>param value data container</returns>
        public static PatchParameterValueDataContainer PatchParameterValueDataFromStream(byte[] aPatchParameterValueDataStream)
        {
            var ms = new System.IO.MemoryStream(aPatchParameterValueDataStream);
            return ProtoBuf.Serializer.Deserialize<PatchParameterValueDataContainer>(ms);
        }

        #region *** refresh container value ***

        /// <summary>
        /// refresh the DataBlockEnumContainer value for a special guid
        /// </summary>
        /// <param name="aDataBlockEnumContainer">data block enum container from Economizer</param>
        /// <param name="aGuid">guid of the parameter</param>
        /// <param name="aNewValue">the new value of the parameter</param>
        public static void DataBlockEnumRefresh(List<DataBlockEnum> aDataBlockEnumContainer, UInt32 aGuid, UInt32 aNewValue)
        {
            if (aDataBlockEnumContainer == null)
            {
                return;
            }

            // Every entry with the guid is updated, not just the first. An unknown guid changes
            // nothing and reports nothing.
            foreach (var paramEnum in System.Linq.Enumerable.Where(aDataBlockEnumContainer, item => item.Guid == aGuid))
            {
                paramEnum.ActualValue = aNewValue;
                // HasChanged is set even when the new value equals the old one.
                paramEnum.HasChanged = true;
            }
        }

        /// <summary>
        /// refresh the DataBlockInt32Container value for a special guid
        /// </summary>
        /// <param name="aDataBlockInt32Container">data block Int32 container from Economizer</param>
        /// <param name="aGuid">guid of the parameter</param>
        /// <param name="aNewValue">the new value of the parameter</param>
        public static void DataBlockInt32Refresh(List<DataBlockInt32> aDataBlockInt32Container, UInt32 aGuid, Int32 aNewValue)
        {
            if (aDataBlockInt32Container == null)
            {
                return;
            }

            // Every entry with the guid is updated, and an unknown guid is ignored without any
            // error.
            foreach (var paramEnum in System.Linq.Enumerable.Where(aDataBlockInt32Container, item => item.Guid == aGuid))
            {
                paramEnum.ActualValue = aNewValue;
                paramEnum.HasChanged = true;
            }
        }

        /// <summary>
        /// refresh the DataBlockFloatContainer value for a special guid
        /// </summary>
        /// <param name="aDataBlockFloatContainer">data block float container from Economizer</param>
        /// <param name="aGuid">guid of the parameter</param>
        /// <param name="aNewValue">the new value of the parameter</param>
        public static void DataBlockFloatRefresh(List<DataBlockFloat> aDataBlockFloatContainer, UInt32 aGuid, float aNewValue)
        {
            if (aDataBlockFloatContainer == null)
            {
                return;
            }

            // Every entry with the guid is updated, and an unknown guid is ignored without any
            // error.
            foreach (var paramEnum in System.Linq.Enumerable.Where(aDataBlockFloatContainer, item => item.Guid == aGuid))
            {
                paramEnum.ActualValue = aNewValue;
                paramEnum.HasChanged = true;
            }
        }

        /// <summary>
        /// refresh the DataBlockStringContainer value for a special guid
        /// </summary>
        /// <param name="aDataBlockStringContainer">data block string container from Economizer</param>
        /// <param name="aGuid">guid of the parameter</param>
        /// <param name="aNewValue">the new value of the parameter</param>
        public static void DataBlockStringRefresh(List<DataBlockString> aDataBlockStringContainer, UInt32 aGuid, byte[] aNewValue)
        {
            if (aDataBlockStringContainer == null)
            {
                return;
            }

            foreach (var paramEnum in System.Linq.Enumerable.Where(aDataBlockStringContainer, item => item.Guid == aGuid))
            {
                // The array reference is stored as given, and a null value is also accepted. Every
                // entry with the guid is updated.
                paramEnum.ActualValue = aNewValue;
                paramEnum.HasChanged = true;
            }
        }
        #endregion
        #endregion
    }
}
