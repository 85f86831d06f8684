using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Core.Logic.XPAHandler.Data;
using DORRIFEN.Logic;
using DORRIFEN.Utilities;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00.Logic;
using jalvetia.x1menutree.v00;
using Microsoft.Office.Interop.Excel;
using NUnit.Framework;

namespace DORRIFEN.Tests.Parameter
{
    /// <summary>
    /// The spreadsheet export (ParamValTextExport) into the Excel stand-in, on a workbook from the
    /// shipped template. CreateReport first asks for a file name in a WPF dialog, so the test hands
    /// the menu of the current access level to the rows it writes, one step lower.
    /// </summary>
    [TestFixture]
    public class ParameterExportTest
    {
        private const string FileName = "export.xpa";

        [TearDown]
        public void CloseFile()
        {
            XpaDataContainer.getInstance().Remove(FileName);
            XpaDataContainerBase.ActiveContainerName = string.Empty;
        }

        [Test]
        public void EveryParameterOfTheMenuIsWrittenWithValueAndUnit()
        {
            var voltage = new Int32Parameter { Guid = 0x51, Int32ParamTypeRef = new Int32ParameterType { DisplayNameTextGuid = 0x41, Unit = 2, AbsoluteMaximum = 30, DefaultValue = 24 }, ActualValue = 26 };
            var speed = new Float32Parameter { Guid = 0x52, Float32ParamTypeRef = new Float32ParameterType { DisplayNameTextGuid = 0x42, Unit = 18, Float32Kind = Float32Kind.OneDecimal }, ActualValue = 6.5f };
            var hidden = new Int32Parameter { Guid = 0x53, Int32ParamTypeRef = new Int32ParameterType { DisplayNameTextGuid = 0x43 } };
            var block = new FunctionalBlock { Guid = 1, ParamsByGuid = new Dictionary<uint, BaseParameter> { { 0x51, voltage }, { 0x52, speed }, { 0x53, hidden } } };
            var model = new ModelRoot { FuncBlocksAndArraysByGuid = new Dictionary<uint, EntityBase> { { 1, block } }, CountOfParams = 3 };
            var texts = new SystemLanguageStorage();
            texts.SetDispTextDict("ENU", new Dictionary<uint, string> { { 0x20, "Battery" }, { 0x21, "Drive" }, { 0x22, "Limits" }, { 0x41, "Voltage" }, { 0x42, "Max speed" }, { 0x43, "Trim" } });
            model.SetTextContainer(texts);
            XpaDataContainer.getInstance().Add(new XpaContainerItem { Identifier = FileName, Modelroot = model, TextContainer = texts });
            XpaDataContainerBase.ActiveContainerName = FileName;

            var battery = new X1MenuNode { guid = 2, textguid = 0x20, order = 1 };
            battery.leafs.Add(new X1MenuLeaf { child_guid = 0x51 });
            var limits = new X1MenuNode { guid = 4, textguid = 0x22 };
            limits.leafs.Add(new X1MenuLeaf { child_guid = 0x52 });
            var drive = new X1MenuNode { guid = 3, textguid = 0x21, order = 2 };
            drive.sub_nodes.Add(limits);
            var menuTrees = new Dictionary<uint, List<X1MenuNode>> { { (uint)EAccessLevel.EE_AL_DEALER, new List<X1MenuNode> { battery, drive } } };
            ParameterValueTree.CreateParamDict(model);
            var nodes = ParameterValueTree.BuildSubNodesList(menuTrees[(uint)EAccessLevel.EE_AL_DEALER], texts);

            var export = new ParamValTextExport(null, null);
            // The template the program ships beside itself, as CreateReport opens it.
            var workbook = new Application().Workbooks.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ParamExpTemplate.xltx"));
            Assert.IsNotNull(workbook.Sheets["SystemInfo"]);
            var sheet = workbook.Sheets["Parameters"];
            typeof(ParamValTextExport).GetField("_menuTrees", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(export, menuTrees);
            typeof(ParamValTextExport).GetMethod("AddParamRows", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(export, new object[] { sheet, nodes });

            // The table starts in row 4 with its header: menu 1 to 3, parameter, value, min, max, default, step, write level.
            CollectionAssert.AreEqual(new object[] { "Battery", "", "", "Voltage", "26 V", "0 V", "30 V", "24 V", "1" }, Row(sheet, 5));
            CollectionAssert.AreEqual(new object[] { "Drive", "Limits", "", "Max speed", "6.5 km/h", "0.0 km/h", "0.0 km/h", "0.0 km/h", "1.0" }, Row(sheet, 6));
            Assert.IsNull(sheet.Cells[7, 4].Value);
        }

        private static object[] Row(Worksheet sheet, int row)
        {
            var cells = new object[9];
            for (var column = 1; column <= 9; column++)
            {
                cells[column - 1] = sheet.Cells[row, column].Value;
            }

            return cells;
        }
    }
}
