/*
 * Drives the monitoring screen's model against a file placed in the shared XPA container instead
 * of a connected device. OpenOffline registers a container item under one fixed name, makes it
 * active and hands its monitor root to the model through a main window view model. Tests then load
 * stored readings with MonitorValueHandler.InitMonitorValues before adding and updating monitored
 * parameters. The teardown removes the item and clears the active name, so the singleton carries
 * nothing into the next test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Core.Logic.XPAHandler;
using Core.Logic.XPAHandler.Data;
using DORRIFEN.Logic;
using DORRIFEN.Models.Monitoring;
using DORRIFEN.ViewModels.Main;
using jalvetia.x1menutree.v00;
using jalvetia.x1meta;
using Jalvetia.Econ.Core.DataModel;
using NUnit.Framework;

namespace DORRIFEN.Tests.Monitoring
{
    /// <summary>
    /// The monitoring screen's model offline, with the monitor values of a loaded file.
    /// </summary>
    [TestFixture]
    public class MonitoringModelTest
    {
        private const string FileName = "monitor.xpa";

        [TearDown]
        public void CloseFile()
        {
            XpaDataContainer.getInstance().Remove(FileName);
            XpaDataContainerBase.ActiveContainerName = string.Empty;
        }

        /// <summary>
        /// An Int32 monitor value whose type carries the given unit, which stays zero unless a test
        /// needs one.
        /// </summary>
        private static Int32MonitorValue Value(uint guid, uint unit = 0)
        {
            return new Int32MonitorValue { Guid = guid, DataType = ParameterDataType.INT32_TYPE, Int32ParamTypeRef = new Int32MonitorType { Unit = unit } };
        }

        /// <summary>
        /// The monitor root of a loaded file, as the main window's view model holds it (it sets it
        /// when a file is loaded).
        /// </summary>
        private static MonitoringModel OpenOffline(params BaseParameter[] values)
        {
            return OpenOffline(new XpaHeaderDataBlock { Programmertype = ProgrammerType.DorriFen, Major = 3 }, values);
        }

        /// <summary>
        /// The header sets the kind of file: the default is a DorriFen file of major version 3,
        /// while a test can pass an older XCL header. The view model is created without running its
        /// constructor, and its MonitorRoot is set by reflection, so only that property is filled.
        /// </summary>
        private static MonitoringModel OpenOffline(XpaHeaderDataBlock header, params BaseParameter[] values)
        {
            var block = new FunctionalBlock { Guid = 1, ParamsByGuid = values.ToDictionary(v => v.Guid) };
            var root = new MonitorRoot { FuncBlocksAndArraysByGuid = new Dictionary<uint, EntityBase> { { 1, block } } };
            XpaDataContainer.getInstance().Add(new XpaContainerItem
            {
                Identifier = FileName,
                XpaHeaderData = header,
                Monitorroot = root
            });
            XpaDataContainerBase.ActiveContainerName = FileName;
            var mainWindow = (MainWindowViewModel)RuntimeHelpers.GetUninitializedObject(typeof(MainWindowViewModel));
            typeof(MainWindowViewModel).GetProperty(nameof(MainWindowViewModel.MonitorRoot)).SetValue(mainWindow, root);
            return new MonitoringModel(null, mainWindow);
        }

        [Test]
        public void AnOfflineHourMeterShowsTheStoredSecondsAsHoursAndNoLogIsOffered()
        {
            var operatingTime = Value(0x71, unit: 64);
            var model = OpenOffline(operatingTime);
            // The file's monitor values, as loading it puts them into the monitor model.
            var stored = new ParameterValueDataContainer();
            stored.DataBlockInt32Container.Add(new DataBlockInt32 { Guid = 0x71, ActualValue = 3725 });
            MonitorValueHandler.InitMonitorValues(XpaDataContainerBase.Current().Monitorroot, stored);

            model.AddParameterToMonitoredParameterList(new MonitorModelParam { ChildGuid = 0x71, Param = operatingTime });
            model.UpdateMonitoredParameterList();

            // 3725 stored seconds are 1 hour, 2 minutes and 5 seconds (3600 + 120 + 5), shown as
            // 01:02:05. An offline file offers no log.
            Assert.AreEqual("01:02:05", model.MonitoredParameterList.Single().Value);
            Assert.IsFalse(model.MonitoringLogFileAvailable);
        }

        /// <summary>
        /// A file of an older chair (XCL up to 2.23) holds raw readings: they are decoded by the
        /// monitor's CAN type and conversion factor.
        /// </summary>
        [Test]
        public void AnOlderChairsFileShowsItsRawMonitorValuesDecodedOffline()
        {
            var voltage = Value(0x74);
            voltage.CANDataType = MonitorDataType.Data_Type_Int16;
            voltage.conversationFactor = 0.5f;
            var model = OpenOffline(new XpaHeaderDataBlock { Programmertype = ProgrammerType.XCL, Major = 2, Minor = 23 }, voltage);
            var stored = new ParameterValueDataContainer();
            stored.DataBlockInt32Container.Add(new DataBlockInt32 { Guid = 0x74, ActualValue = 49 });
            MonitorValueHandler.InitMonitorValues(XpaDataContainerBase.Current().Monitorroot, stored);

            model.AddParameterToMonitoredParameterList(new MonitorModelParam { ChildGuid = 0x74, Param = voltage });
            model.UpdateMonitoredParameterList();

            // 49 times the factor 0.5 is 24.5, and the value is expected as the text 24.
            Assert.AreEqual("24", model.MonitoredParameterList.Single().Value);
        }

        [Test]
        public void ASystemChangeDropsTheMonitoredValuesThatTheNewTreeLacks()
        {
            var speed = new MonitorModelParam { ChildGuid = 0x72, Param = Value(0x72) };
            var current = new MonitorModelParam { ChildGuid = 0x73, Param = Value(0x73) };
            var model = OpenOffline(speed.Param, current.Param);
            var node = new MonitorModelNode { Leafs = new List<MonitorModelParam> { speed, current } };
            model.AddParameterToMonitoredParameterList(speed);
            model.AddParameterToMonitoredParameterList(current);
            // Builds the selectable list from a node that holds both values.
            model.InitializeMonitoringParameterList(node, null);

            // The order of MonitoringViewModel.UpdateSideMenu: reset, mark what the new tree holds, delete the rest.
            model.ResetAllMonitoredParameterAvailabilities();
            // The new tree holds only speed, so current stays unavailable and is deleted. The
            // selectable list then marks only speed as assigned.
            model.UpdateMonitoredParameterAvailabilities(new MonitorModelNode { Leafs = new List<MonitorModelParam> { speed } });
            model.DeleteAllUnavailableMonitoredParameters();

            Assert.AreEqual(new uint[] { 0x72 }, model.MonitoredParameterList.Select(p => p.Guid).ToArray());
            Assert.AreEqual(new[] { true, false }, model.MonitoringParameterList.Select(p => p.Assigned).ToArray());
        }

        [Test]
        public void SystemChangeCleanupWithNothingMonitoredLeavesTheModelEmpty()
        {
            var model = OpenOffline(Value(0x71));

            // With nothing monitored, the cleanup must neither throw nor add anything.
            Assert.DoesNotThrow(() => model.DeleteAllUnavailableMonitoredParameters());
            Assert.IsEmpty(model.MonitoredParameterList);
        }

        [Test]
        public void MonitorValuesGiveTheirRawValueAndPassTheConsistencyCheck()
        {
            var level = new Int32MonitorValue { Guid = 5, DataType = ParameterDataType.INT32_TYPE, Int32ParamTypeRef = new Int32MonitorType(), ActualValue = -1 };
            var voltage = new Float32MonitorValue { Guid = 6, DataType = ParameterDataType.Float, Float32ParamTypeRef = new Float32MonitorType(), ActualValue = 1f };
            var block = new FunctionalBlock { Guid = 1, ParamsByGuid = new Dictionary<uint, BaseParameter> { { 5, level }, { 6, voltage } } };
            var root = new MonitorRoot { FuncBlocksAndArraysByGuid = new Dictionary<uint, EntityBase> { { 1, block } } };

            // GetSimpleParametersValue gives the raw 32 bits: -1 in two's complement is
            // uint.MaxValue, and 1.0f in IEEE 754 single precision is 0x3F800000. No container is
            // registered, since the root is used directly.
            Assert.AreEqual(uint.MaxValue, root.GetSimpleParametersValue(5));
            Assert.AreEqual(0x3F800000u, root.GetSimpleParametersValue(6));
            Assert.IsTrue(root.IsConsistent(out var deviations));
            Assert.IsEmpty(deviations);
        }

        [Test]
        public void AMonitoredValueWithoutAnEnumListShowsItsText()
        {
            // Without an enum list, the text is returned as set.
            var value = new MonitoredParameter { Name = "Speed", Value = "7" };

            Assert.AreEqual("7", value.Value);
        }
    }
}
