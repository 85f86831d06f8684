using System;
using System.Collections.Generic;
using DORRIFEN.Tests.Comm;
using Jalvetia.Econ.Core.Comm.Monitors;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00.Logic;
using NUnit.Framework;

namespace DORRIFEN.Tests.Monitoring
{
    /// <summary>
    /// Live monitor values, as the online monitoring model reads them: MonitorValueProvider over the
    /// program's MonitorCommunication, which goes through GobexHandler to the simulated X1 on CAN.
    /// The online MonitoringModel itself reads its bulk setting from the Windows registry, and its log
    /// file runs on a WPF DispatcherTimer, so neither runs here.
    /// </summary>
    [TestFixture]
    public class MonitorValueProviderTest
    {
        private SimCanGobex _sim;

        [SetUp]
        public void SetUp()
        {
            _sim = new SimCanGobex();
        }

        [TearDown]
        public void TearDown()
        {
            _sim.Dispose();
        }

        [Test]
        public void DeviceValuesReachTheMonitorModel()
        {
            var speed = new Int32MonitorValue { Guid = 0x72, DataType = ParameterDataType.INT32_TYPE, Int32ParamTypeRef = new Int32MonitorType() };
            var current = new Int32MonitorValue { Guid = 0x73, DataType = ParameterDataType.INT32_TYPE, Int32ParamTypeRef = new Int32MonitorType() };
            var block = new FunctionalBlock { Guid = 1, ParamsByGuid = new Dictionary<uint, BaseParameter> { { 0x72, speed }, { 0x73, current } } };
            var root = new MonitorRoot { FuncBlocksAndArraysByGuid = new Dictionary<uint, EntityBase> { { 1, block } } };
            MonitorValueTree.CreateParamDict(root);
            _sim.Node.Gobex.SetValue(0x72, BitConverter.GetBytes(1234));
            _sim.Node.Gobex.SetValue(0x73, BitConverter.GetBytes(-15));
            _sim.Node.Gobex.SetValue(0x74, BitConverter.GetBytes(9));

            var values = new MonitorValueProvider(root, new MonitorCommunication()).GetMonitorValues(new List<uint> { 0x72, 0x73, 0x74 }).Result;

            Assert.AreEqual(new Dictionary<uint, string> { { 0x72, "1234" }, { 0x73, "-15" } }, values);
            Assert.AreEqual(1234, speed.ActualValue);
            Assert.AreEqual(-15, current.ActualValue);
        }

        [Test]
        public void ANegativeInt8ReadingShowsWithItsSign()
        {
            var decoder = MonitorValueProvider.Create(ParameterDataType.Float);

            Assert.AreEqual("-1.000", decoder.GetValue(jalvetia.x1meta.MonitorDataType.Data_Type_Int8, 0, new byte[] { 0xFF }, 1));
            Assert.AreEqual("-64.000", decoder.GetValue(jalvetia.x1meta.MonitorDataType.Data_Type_Int8, 0.5f, new byte[] { 0x80 }, 1));
        }
    }
}
