/*
 * Exports the parameter menu tree for the current access level and the network topology devices
 * into an Excel workbook built from a template, and saves it as a spreadsheet or a PDF.
 * CreateReport stores the trees and devices in fields, builds the menu model for the current level
 * and asks for a target file. On a background task it then starts Excel through COM, fills the
 * "SystemInfo" and "Parameters" sheets and saves. AddParamRows walks up to three menu levels and
 * calls CollectLeaves, which turns each parameter into a ParamRow whose write level comes from
 * FindMinAccessLevel searching the stored trees. AddDeviceRows builds DeviceRows, and each
 * Populate method writes its header-first rows in one block assignment. FindMinAccessLevel reads
 * the fields CreateReport sets, so CreateReport must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Dialogs;
using DORRIFEN.Dialogs.ProgressDialog;
using DORRIFEN.Logic.Branded;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using Prism.Services.Dialogs;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00.Logic;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using Jalvetia.Drarodex.Output;

using Application = Microsoft.Office.Interop.Excel.Application;
using Range = Microsoft.Office.Interop.Excel.Range;
using X1NetTopoDevice = Jalvetia.Econ.Core.DataModel.X1NetTopoDevice;
using XpaDataContainerBase = jalvetia.x1menutree.v00.XpaDataContainerBase;
using X1MenuNode = jalvetia.x1menutree.v00.X1MenuNode;
using X1MenuLeaf = jalvetia.x1menutree.v00.X1MenuLeaf;


namespace DORRIFEN.Utilities
{
    /// <summary>
    /// This class is used to create a Excel report
    /// of the opened XPA or the connected Controller
    /// </summary>
    public class ParamValTextExport
    {


        /// <summary>
        /// Menu trees keyed by the access level value cast to uint. CreateReport sets it, one entry
        /// picks the exported tree, and FindMinAccessLevel searches every entry to find a
        /// parameter's write level.
        /// </summary>
        private Dictionary<uint, List<X1MenuNode>> _menuTrees;

        /// <summary>
        /// Devices written to the SystemInfo sheet, one row each below a header row.
        /// </summary>
        private List<X1NetTopoDevice> _topoDevices;

        /// <summary>
        /// Supplies the current access level, which selects the exported tree and is shown in the
        /// access level cell of the Parameters sheet.
        /// </summary>
        IBrandAccessLevelService _brandAccessLevelService;

        /// <summary>
        /// Shows the confirmation after a successful export, which offers to open the written file.
        /// </summary>
        private readonly INotificationDialogService _notificationDialogService;

        /// <summary>
        /// Gives the default file name in the save dialog after its extension is stripped.
        /// </summary>
        private string _tabName;

        /// <summary>
        /// Constructs a new ParamValTextExport instance
        /// </summary>
        /// <param name="brandAccessLevelService"></param>
        /// <param name="notificationDialogService"></param>
        public ParamValTextExport(IBrandAccessLevelService brandAccessLevelService, INotificationDialogService notificationDialogService)
        {
            // The services are stored without a null check, so a null service only fails when
            // CreateReport or the success notification uses it.
            _brandAccessLevelService = brandAccessLevelService;
            _notificationDialogService = notificationDialogService;
        }

        /// <summary>
        /// Creates a new report for the given menu trees and topobgraphy devices
        /// </summary>
        /// <param name="menuTrees"></param>
        /// <param name="topoDevices"></param>
        public async Task CreateReport(Dictionary<uint, List<X1MenuNode>> menuTrees, List<X1NetTopoDevice> topoDevices, string tabName)
        {
            // Stored before the checks so that CollectLeaves and FindMinAccessLevel, which read
            // the fields rather than parameters, see the same trees and devices.
            _menuTrees = menuTrees;
            _topoDevices = topoDevices;
            _tabName = tabName;

            // Read once, so the exported tree and the access level written to the sheet always
            // agree even if the service's level changes during the export.
            EAccessLevel accessLevel = _brandAccessLevelService.CurrentAccessLevel;

            // Without a tree for the current access level (dealer and subsidiary are not always
            // given in the XPA) there is nothing to export, as the parameter screen shows nothing.
            if ((_menuTrees == null) || (_topoDevices == null) || !_menuTrees.ContainsKey((uint)accessLevel))
            {
                return;
            }

            // Builds the menu model from the tree of the current level, with texts from the
            // current container's text container; AddParamRows later walks this model to produce
            // the rows.
            List<MenuModelNode> menuNodes = ParameterValueTree.BuildSubNodesList(_menuTrees[(uint)accessLevel], XpaDataContainerBase.Current().TextContainer);

            // Looks up the Excel ProgID in the registry, so a missing Excel installation is
            // reported before any dialog is shown.
            if (Type.GetTypeFromProgID("Excel.Application") == null)
            {
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_ExportNoExcel);
                return;
            }

            // Declared outside the task lambda so the lambda can assign them, its finally block
            // can release them, and success can be read after the await.
            Application excelApp = null;
            Workbook wb = null;
            Worksheet wsSystem = null;
            Worksheet wsParam = null;
            bool success = false;

            // The online session name is replaced by a fixed report name, so the save dialog
            // proposes a meaningful file name; for a tab named "Plant.xpa" the proposed name is
            // "Plant".
            if (_tabName == "OnlineSystem.XPA")
            {
                _tabName = "JalvetiaX1_parameters_report";
            }

            // The filter joins the spreadsheet and PDF filters so the user can choose a format;
            // the save step later picks the format from the extension of the chosen name.
            SaveFileDialog dlg = new SaveFileDialog
            {
                Title = AppResources.Men_Export,
                FileName = Path.GetFileNameWithoutExtension(_tabName),
                DefaultExt = ".xlsx",
                OverwritePrompt = true,
                Filter = AppResources.Txt_SpreadsheetFileFilter + "|" + AppResources.Txt_SpreadsheetFileFilterPdf
            };
            // ShowDialog returns a nullable bool; only true continues, while cancelling or closing
            // the dialog reaches the else branch.
            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                // The progress window is owned by the main window, and the main window is disabled
                // so no second export or other action can start while Excel is driven; both are
                // restored in the finally block.
                Progress dialog = new Progress
                {
                    Owner = System.Windows.Application.Current.MainWindow
                };
                System.Windows.Application.Current.MainWindow.IsEnabled = false;
                dialog.Show();

                // This try/finally re-enables the main window and closes the progress window on
                // every path out of the block, including the early return and an exception
                // escaping the task.
                try
                {
                    // With no menu nodes the method returns here; the finally block still restores
                    // the window, and no notification is shown.
                    if (menuNodes.Count == 0)
                    {
                        EconLogger.Log.Debug("Export: No menu nodes available");
                        return;
                    }

                    // Excel automation runs on a thread-pool task so the UI thread stays
                    // responsive and the progress window keeps painting; after the await the code
                    // continues in the captured WPF context.
                    await Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            // Creates the Excel application COM object from its class id; the
                            // ProgID check above already confirmed Excel is registered.
                            excelApp = (Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                            if (excelApp == null)
                            {
                                EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_ErrorExcel);
                                EconLogger.Log.Error("Export: Excel cannot be started. " + AppResources.Msg_ErrorExcel);
                            }

                            // DisplayAlerts is turned off so Excel shows no prompts such as an
                            // overwrite question on SaveAs; overwriting was already confirmed by
                            // the save dialog's OverwritePrompt.
                            excelApp.Visible = true;
                            excelApp.DisplayAlerts = false;
                            // The template must sit next to the executable. If it is missing, only
                            // a warning is logged, success stays false, and no message reaches the
                            // user.
                            string templateFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ParamExpTemplate.xltx");

                            if (File.Exists(templateFile))
                            {
                                // Adding a workbook with a template path creates a new workbook
                                // from the template. The sheets are then looked up by name, so the
                                // template must contain sheets named "SystemInfo" and
                                // "Parameters"; a missing name throws and lands in the catch
                                // below.
                                wb = excelApp.Workbooks.Add(templateFile);
                                wsSystem = wb.Sheets["SystemInfo"];
                                wsSystem.PageSetup.CenterHeader = AppResources.ExpTbl_TitleDev;
                                wsParam = wb.Sheets["Parameters"];
                                wsParam.PageSetup.CenterHeader = AppResources.ExpTbl_TitleParam;
                                // The identifier may be a file path. If that file exists only its
                                // name is shown; otherwise the identifier is written as it is.
                                string source = XpaDataContainerBase.Current().Identifier;
                                if (File.Exists(source))
                                {
                                    source = Path.GetFileName(source);
                                }

                                // Row 1 of both sheets holds the source and row 2 of the
                                // Parameters sheet the access level; the data blocks start lower
                                // down, at row 4 for parameters and row 3 for devices.
                                wsSystem.Cells[1, 1].Value = AppResources.ExpTbl_Source; //"Quelle";
                                wsSystem.Cells[1, 2].Value = source;
                                wsParam.Cells[1, 1].Value = AppResources.ExpTbl_Source; //"Quelle";
                                wsParam.Cells[1, 2].Value = source;
                                wsParam.Cells[2, 1].Value = AppResources.ExpTbl_AccessLevel; //"Access Level";
                                wsParam.Cells[2, 2].Value = LocalizeAccessLevel(accessLevel);
                                if ((wsParam != null) && (wsSystem != null))
                                {
                                    AddParamRows(wsParam, menuNodes);
                                    AddDeviceRows(wsSystem, _topoDevices);
                                    // The format is chosen from the extension, compared in lower
                                    // case: ".xlsx" or ".xls" saves the workbook via SaveAs, while
                                    // ".pdf" exports it via ExportAsFixedFormat.
                                    if (dlg.FileName.ToLower().EndsWith(".xlsx") || dlg.FileName.ToLower().EndsWith(".xls"))
                                    {
                                        wb.SaveAs(dlg.FileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                                    }
                                    else if (dlg.FileName.ToLower().EndsWith(".pdf"))
                                    {
                                        // Only the Parameters sheet gets the file name without its
                                        // path as left footer, so it appears on the printed PDF
                                        // pages.
                                        wsParam.PageSetup.LeftFooter = dlg.SafeFileName;
                                        // Exports the whole workbook to PDF; the fourth argument,
                                        // true, includes the document properties.
                                        wb.ExportAsFixedFormat(XlFixedFormatType.xlTypePDF, dlg.FileName, Type.Missing, true, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                                    }

                                    // The workbook is closed and Excel quit before success is set,
                                    // so success is true only when the whole sequence ran without
                                    // an exception.
                                    wb.Close(Type.Missing, Type.Missing, Type.Missing);
                                    excelApp.Quit();
                                    success = true;
                                }
                                else
                                {
                                    EconLogger.Log.Debug("Export: Worksheet cannot be created");
                                }
                            }
                            else
                            {
                                EconLogger.Log.Warn("Template file: " + templateFile + " not exists!");
                            }
                        }
                        catch (Exception e)
                        {
                            // The exception text is appended to the message, which is raised from
                            // the background thread; success stays false, so no confirmation
                            // follows.
                            EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_ExportFailed + e);
                        }
                        finally
                        {
                            // Releases the COM references in reverse order of creation, sheets
                            // then workbook then application, so the Excel process can exit. This
                            // runs on failure too, and releaseObject swallows any exception,
                            // including one for a reference still null.
                            releaseObject(wsSystem);
                            releaseObject(wsParam);
                            releaseObject(wb);
                            releaseObject(excelApp);
                        }
                    });
                }
                finally
                {
                    // Runs on the UI thread after the await, so the window can be touched here
                    // directly.
                    System.Windows.Application.Current.MainWindow.IsEnabled = true;
                    dialog.Close();
                }

                // On success a Yes/No dialog offers to open the file, and only a Yes answer starts
                // it.
                if (success)
                {
                    _notificationDialogService.ShowNotificationDialog(NotificationType.Confirmation, AppResources.Msg_ExportOk, NotificationDialogButton.YesNo, r =>
                    {
                        if (r.Result == ButtonResult.Yes)
                        {
                            // Shell execute opens the file in the program associated with its
                            // extension rather than running it as an executable.
                            Process.Start(new ProcessStartInfo(dlg.FileName) { UseShellExecute = true });
                        }
                    });
                }

            }
            else
            {
                EconLogger.Log.Debug("Export: file to save not selected"); //e.g. user clicks cancel in the saveFileDialog
            }
        }

        /// <summary>
        /// Collects the leaves of a node (recursively) and return a list of ParamRows that will be used in the Excel export
        /// </summary>
        /// <param name="menu1"></param>
        /// <param name="menu2"></param>
        /// <param name="menu3"></param>
        /// <param name="leaves"></param>
        /// <returns></returns>
        private List<ParamRow> CollectLeaves(string menu1, string menu2, string menu3, List<MenuModelParam> leaves)
        {
            // Produces one row per leaf with a non-null Param, each tagged with the three menu
            // texts passed in; a null leaf list gives an empty list.
            List<ParamRow> paramRows = new List<ParamRow>();
            if (leaves != null)
            {
                foreach (MenuModelParam p in leaves)
                {
                    if (p.Param != null)
                    {
                        ParamRow row = new ParamRow() { Menu1 = menu1, Menu2 = menu2, Menu3 = menu3 };
                        // The row's columns are filled by whichever of the four type checks below
                        // matches; a parameter of another type still gets a row with just the
                        // menus and the write level.
                        uint guid = 0;

                        if (p.Param is Int32Parameter)
                        {
                            Int32Parameter paramInt = (Int32Parameter)p.Param;

                            Int32ParameterType paramIntType = paramInt.Int32ParamTypeRef;
                            // A parameter without its type reference is skipped entirely by
                            // continue, so no row is added for it.
                            if (paramIntType == null)
                            {
                                continue;
                            }

                            GetHelpFromGuid(paramIntType.HelpTextGuid);
                            row.Param = paramIntType.ActLangDisplayName;
                            // Radix 10 writes plain decimal text, for example -5 becomes "-5".
                            row.Value = Convert.ToString(paramInt.ActualValue, 10);
                            guid = paramIntType.Guid;

                            row.Min = Convert.ToString(paramIntType.AbsoluteMinimum, 10);
                            row.Max = Convert.ToString(paramIntType.AbsoluteMaximum, 10);

                            row.Default = Convert.ToString(paramIntType.DefaultValue, 10);
                            // A step size of 0 is shown as "1"; a step size of 5 is shown as "5".
                            row.Step = (paramIntType.StepSize == 0) ? "1" : Convert.ToString(paramIntType.StepSize, 10);

                            // Unit 0 means no unit; otherwise the unit's scientific symbol is
                            // passed to the row's ApplyUnit.
                            if (paramIntType.Unit != 0)
                            {
                                row.ApplyUnit(JalvetiaUnits.LookupUnitScientificSymbol(paramIntType.Unit));
                            }
                        }

                        if (p.Param is EnumParameter)
                        {
                            EnumParameter paramEnum = (EnumParameter)p.Param;
                            EnumParameterType paramEnumType = paramEnum.EnumParamTypeRef;
                            if (paramEnumType == null)
                            {
                                continue;
                            }

                            GetHelpFromGuid(paramEnumType.HelpTextGuid);
                            row.Param = paramEnumType.ActLangDisplayName;

                            // Enum value and default are written as the text looked up in the enum
                            // type, for example a name instead of a number. Min, Max and Step stay
                            // empty for enums.
                            row.Value = DataModelHelper.LookupEnumValue(paramEnum.EnumParamTypeRef, paramEnum.ActualValue);
                            guid = paramEnumType.Guid;
                            row.Default = DataModelHelper.LookupEnumValue(paramEnum.EnumParamTypeRef, paramEnumType.DefaultValue);
                        }

                        if (p.Param is Float32Parameter)
                        {
                            Float32Parameter paramFloat = (Float32Parameter)p.Param;
                            Float32ParameterType paramFloatType = paramFloat.Float32ParamTypeRef;

                            if (paramFloatType == null)
                            {
                                continue;
                            }

                            GetHelpFromGuid(paramFloatType.HelpTextGuid);
                            row.Param = paramFloatType.ActLangDisplayName;
                            // All float columns are formatted by the parameter type's Float32Kind,
                            // so value, limits, default and step use the same notation.
                            row.Value = Float32ParameterType.FormatFloat(paramFloat.ActualValue, paramFloatType.Float32Kind);
                            guid = paramFloatType.Guid;
                            row.Min = Float32ParameterType.FormatFloat(paramFloatType.AbsoluteMinimum, paramFloatType.Float32Kind);
                            row.Max = Float32ParameterType.FormatFloat(paramFloatType.AbsoluteMaximum, paramFloatType.Float32Kind);
                            row.Default = Float32ParameterType.FormatFloat(paramFloatType.DefaultValue, paramFloatType.Float32Kind);
                            // Same zero rule as integers: a step of 0 is shown as 1 in the float
                            // format.
                            float stepSize = paramFloatType.StepSize;
                            if (stepSize == 0)
                            {
                                stepSize = 1;
                            }
                            row.Step = Float32ParameterType.FormatFloat(stepSize, paramFloatType.Float32Kind);

                            if (paramFloatType.Unit != 0)
                            {
                                row.ApplyUnit(JalvetiaUnits.LookupUnitScientificSymbol(paramFloatType.Unit));
                            }
                        }

                        // String parameters fill only the name and the value; the range, default
                        // and step columns stay empty.
                        if (p.Param is StringParameter)
                        {
                            StringParameter paramString = (StringParameter)p.Param;
                            StringParameterType stringType = paramString.StringTypeRef;
                            row.Param = stringType.ActLangDisplayName;
                            row.Value = paramString.ActualValue;
                            guid = stringType.Guid;

                            GetHelpFromGuid(stringType.HelpTextGuid);
                        }

                        // The access level search below uses the parameter's own Guid, which is
                        // what the menu tree leaves list as child_guid.
                        guid = p.Param.Guid;
                        // If no tree lists the parameter, FindMinAccessLevel returns developer, so
                        // the column then shows the developer level text.
                        string sMinAccessLevel = LocalizeAccessLevel(FindMinAccessLevel(menu1, menu2, menu3, guid));
                        // A localized level name of 15 characters is cut to its first 12; shorter
                        // names are kept whole.
                        if (sMinAccessLevel.Length > 12) //db is constrained do max 12 chars
                        {
                            row.Write = sMinAccessLevel.Substring(0, 12);
                        }
                        else
                        {
                            row.Write = sMinAccessLevel;
                        }

                        paramRows.Add(row);
                    }
                }
            }

            return paramRows;
        }


        /// <summary>
        /// Searchs for the minimum access level a parameter has
        /// </summary>
        /// <param name="menu1"></param>
        /// <param name="menu2"></param>
        /// <param name="menu3"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        private EAccessLevel FindMinAccessLevel(string menu1, string menu2, string menu3, uint guid)
        {
            // Fallback returned when no tree contains the parameter under the same menu texts.
            EAccessLevel findAccessLevel = EAccessLevel.EE_AL_DEVELOPER;

            // Enum.GetValues yields the values in ascending numeric order, so the first level in
            // that order whose tree holds the guid is returned.
            IEnumerator iterator = Enum.GetValues(typeof(EAccessLevel)).GetEnumerator();
            while (iterator.MoveNext())
            {
                // Levels without a dictionary entry are skipped silently; an entry with a null
                // tree is only logged.
                if (_menuTrees.ContainsKey((uint)iterator.Current))
                {//Dealer/Subsidiary is not always given in the XPA

                    List<X1MenuNode> tree = _menuTrees[(uint)iterator.Current];
                    if (tree != null)
                    {
                        foreach (X1MenuNode node1 in tree)
                        {

                            // Menus are matched by their text from the text container, the same
                            // lookup AddParamRows used to build menu1 to menu3, so equal menus
                            // give equal strings.
                            string text = GetTextFromGuid(node1.textguid);
                            if (menu1 == text)
                            {
                                // A hit among the top-level leaves returns at once; otherwise only
                                // sub-nodes whose text equals menu2 are searched, so a row with an
                                // empty menu2 only descends into sub-nodes with empty text.
                                if (CheckLeavesForParam(node1.leafs, guid))
                                {
                                    return (EAccessLevel)iterator.Current;
                                }
                                else if (node1.sub_nodes != null)
                                {
                                    foreach (X1MenuNode node2 in node1.sub_nodes)
                                    {
                                        text = GetTextFromGuid(node2.textguid);
                                        if (menu2 == text)
                                        {
                                            if (CheckLeavesForParam(node2.leafs, guid))
                                            {
                                                return (EAccessLevel)iterator.Current;
                                            }
                                            else if (node2.sub_nodes != null)
                                            {
                                                foreach (X1MenuNode node3 in node2.sub_nodes)
                                                {
                                                    text = GetTextFromGuid(node3.textguid);
                                                    // At the third level both the text match and the
                                                    // leaf hit are required; there are no deeper levels
                                                    // to descend into.
                                                    if (menu3 == text && CheckLeavesForParam(node3.leafs, guid))
                                                    {
                                                        return (EAccessLevel)iterator.Current;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                    else
                    {
                        EconLogger.Log.Debug("Export: menu tree for access level " + Enum.GetName(typeof(EAccessLevel), iterator.Current) + " not available!");
                    }
                }
            }

            return findAccessLevel;
        }

        /// <summary>
        /// Searchs the leaves of a node(not recursivly) for a parameter guid
        /// </summary>
        /// <param name="leaves"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        private static bool CheckLeavesForParam(List<X1MenuLeaf> leaves, uint guid)
        {
            if (leaves != null)
            {
                foreach (X1MenuLeaf leaf in leaves)
                {
                    // A child_guid of 0 never counts as a match, so a guid of 0 is never found and
                    // its parameter gets the fallback level.
                    if (leaf.child_guid != 0 && leaf.child_guid == guid)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the parameter row to the excel sheet
        /// </summary>
        /// <param name="ws"></param>
        /// <param name="nodes"></param>
        private void AddParamRows(Worksheet ws, List<MenuModelNode> nodes)
        {
            List<ParamRow> paramRows = new List<ParamRow>();

            // The first row holds the localized column titles; since it is itself a ParamRow, its
            // columns line up with the data rows.
            ParamRow cols = new ParamRow()
            {
                Menu1 = AppResources.ExpTbl_ColMenu1, //"Menu 1",
                Menu2 = AppResources.ExpTbl_ColMenu2,
                Menu3 = AppResources.ExpTbl_ColMenu3,
                Param = AppResources.ExpTbl_ColParam,
                Value = AppResources.ExpTbl_ColValue,
                Min = AppResources.ExpTbl_ColMin,
                Max = AppResources.ExpTbl_ColMax,
                Default = AppResources.ExpTbl_ColDefault,
                Step = AppResources.ExpTbl_ColStep,
                Write = AppResources.ExpTbl_ColWrite//"Write-AccessLevel"
            };
            paramRows.Add(cols);

            // Walk order for each top-level node: its own leaves, then each sub-entry with that
            // entry's hidden nodes as third level, then the node's hidden nodes as second level.
            foreach (MenuModelNode node1 in nodes)
            {
                string menu1 = GetTextFromGuid(node1.TextGuid);
                // Empty strings mark unused menu levels, so rows from top-level leaves show only
                // the first menu.
                string menu2 = "";
                string menu3 = "";

                paramRows.AddRange(CollectLeaves(menu1, menu2, menu3, node1.Leafs));

                if (node1.SubEntries != null)
                {
                    foreach (MenuModelNode node2 in node1.SubEntries)
                    {
                        menu2 = GetTextFromGuid(node2.TextGuid);
                        menu3 = "";

                        paramRows.AddRange(CollectLeaves(menu1, menu2, menu3, node2.Leafs));

                        if (node2.HiddenNodes != null)
                        {
                            foreach (MenuModelNode node3 in node2.HiddenNodes)
                            {
                                menu3 = GetTextFromGuid(node3.TextGuid);
                                paramRows.AddRange(CollectLeaves(menu1, menu2, menu3, node3.Leafs));
                            }
                        }
                    }
                }

                // Reset so the top-level node's hidden nodes are reported as second level with an
                // empty third level.
                menu2 = "";
                menu3 = "";

                if (node1.HiddenNodes != null)
                {
                    foreach (MenuModelNode node2 in node1.HiddenNodes)
                    {
                        menu2 = GetTextFromGuid(node2.TextGuid);

                        paramRows.AddRange(CollectLeaves(menu1, menu2, menu3, node2.Leafs));
                    }
                }

            }

            // The header row makes the count at least 1, so the parameter block is always written.
            if (paramRows.Count > 0)
            {
                PopulateParamRows(ws, paramRows);
            }
        }

        /// <summary>
        /// Adds the topobgraphy device row to the excel sheet
        /// </summary>
        /// <param name="ws"></param>
        /// <param name="topoDevices"></param>
        private void AddDeviceRows(Worksheet ws, List<X1NetTopoDevice> topoDevices)
        {
            // With no devices nothing is written, not even the header row.
            if (topoDevices == null || topoDevices.Count == 0)
            {
                return;
            }

            List<DeviceRow> deviceRows = new List<DeviceRow>();

            DeviceRow row = new DeviceRow()
            {
                DevName = AppResources.ExpTbl_ColDevName,
                OEMInfo = AppResources.ExpTbl_ColOemInfo,
                Model = AppResources.ExpTbl_ColModel,
                ManDate = AppResources.ExpTbl_ColManDate,
                SerialNo = AppResources.ExpTbl_ColSerialNo,
                HWVer = AppResources.ExpTbl_ColHwVer,
                SWVer = AppResources.ExpTbl_ColSwVer,
                StMgr = AppResources.ExpTbl_ColStMgr,
            };
            deviceRows.Add(row);

            foreach (X1NetTopoDevice topoDevice in topoDevices)
            {
                DeviceRow deviceRow = new DeviceRow();
                // The device name comes from the text container; without hardware version data it
                // stays empty.
                deviceRow.DevName = topoDevice.HwVersion != null ? GetDeviceName(topoDevice.HwVersion.DeviceNameTextGuid) : string.Empty;

                if (topoDevice.HwVersion != null)
                {
                    // Empty or whitespace-only hardware fields stay null and are written as empty
                    // cells; others have NUL characters trimmed from both ends.
                    if (!string.IsNullOrWhiteSpace(topoDevice.HwVersion.OemInformation))
                    {
                        deviceRow.OEMInfo = Filter(topoDevice.HwVersion.OemInformation);
                    }

                    if (!string.IsNullOrWhiteSpace(topoDevice.HwVersion.ModelNumber))
                    {
                        deviceRow.Model = Filter(topoDevice.HwVersion.ModelNumber);
                    }

                    if (!string.IsNullOrWhiteSpace(topoDevice.HwVersion.ManufacturingDate))
                    {
                        deviceRow.ManDate = Filter(topoDevice.HwVersion.ManufacturingDate);
                    }

                    // The leading apostrophe makes Excel store the cell as text, keeping the zero
                    // padding: serial 1234 becomes "00001234", and major 1 with minor 5 becomes
                    // "01.005".
                    deviceRow.SerialNo = "'" + Filter(topoDevice.HwVersion.SerialNumber.ToString("D8"));
                    deviceRow.HWVer = "'" + $"{Filter(topoDevice.HwVersion.MajorVer.ToString("D2"))}.{Filter(topoDevice.HwVersion.MinorVer.ToString("D3"))}";
                }

                if (topoDevice.MainApplicationSwVersion != null)
                {
                    // Software versions are written only when present; otherwise the cells stay
                    // empty.
                    deviceRow.SWVer = topoDevice.MainApplicationSwVersion.GetShortVersionString();
                }

                if (topoDevice.MainStMgrSwVersion != null)
                {
                    deviceRow.StMgr = topoDevice.MainStMgrSwVersion.GetShortVersionString();
                }

                deviceRows.Add(deviceRow);
            }

            if (deviceRows.Count > 0)
            {
                PopulateDeviceRows(ws, deviceRows);
            }
        }

        /// <summary>
        /// Set the param row on the given worksheet
        /// </summary>
        /// <param name="ws"></param>
        /// <param name="rows"></param>
        private void PopulateParamRows(Worksheet ws, List<ParamRow> rows)
        {
            // The column order follows the order GetProperties returns; because the header is also
            // a ParamRow, headers and values share that order.
            PropertyInfo[] props = typeof(ParamRow).GetProperties();
            // One 2D array sized rows by properties lets a single COM call write all cells,
            // instead of one call per cell.
            object[,] elements = new object[rows.Count, props.Length];
            List<int> separatingRows = new List<int>();
            int row = 0;
            string prevMenu2 = "";
            string prevMenu3 = "";

            foreach (ParamRow pRow in rows)
            {
                for (int pi = 0; pi < props.Length; pi++)
                {
                    string propName = props[pi].Name;

                    object val = pRow.GetType().GetProperty(propName).GetValue(pRow, null);
                    // Null properties become empty strings, so unset columns appear as empty
                    // cells.
                    if (val == null)
                    {
                        val = "";
                    }

                    if (propName == "Menu2")
                    {
                        if (prevMenu2.Length > 0 && prevMenu2 != val.ToString())
                        {
                            separatingRows.Add(row);
                        }
                        prevMenu2 = val.ToString();
                    }
                    else if (propName == "Menu3")
                    {
                        if (prevMenu3.Length > 0 && prevMenu3 != val.ToString())
                        {
                            separatingRows.Add(row);
                        }
                        prevMenu3 = val.ToString();
                    }

                    elements[row, pi] = val;
                }
                row++;
            }

            // Cells takes row first, so colStart is the first row and rowStart the first column:
            // 11 rows and 10 properties fill rows 4 to 14, columns 1 to 10.
            int rowStart = 1;
            int colStart = 4;

            Range range1 = ws.Cells[colStart, rowStart] as Range;
            Range range2 = ws.Cells[rows.Count + colStart - 1, props.Length + rowStart - 1] as Range;

            // Assigning the array to Value2 fills the range in one call; the range is sized from
            // the same counts as the array, so the two match.
            ws.Range[range1, range2].Value2 = elements;
        }

        /// <summary>
        /// Set the device rows on the given worksheet
        /// </summary>
        /// <param name="ws"></param>
        /// <param name="rows"></param>
        private void PopulateDeviceRows(Worksheet ws, List<DeviceRow> rows)
        {
            // Same reflection approach as PopulateParamRows; the header DeviceRow shares the
            // property order with the data rows.
            PropertyInfo[] props = typeof(DeviceRow).GetProperties();
            object[,] elements = new object[rows.Count, props.Length];
            int row = 0;

            foreach (DeviceRow deviceRow in rows)
            {
                for (int pi = 0; pi < props.Length; pi++)
                {
                    string variable = props[pi].Name;

                    object val = deviceRow.GetType().GetProperty(variable).GetValue(deviceRow, null);
                    if (val == null)
                    {
                        val = "";
                    }

                    elements[row, pi] = val;
                }
                row++;
            }

            int rowStart = 1;
            // Devices start at row 3, column 1, below the source in row 1 of the SystemInfo sheet.
            int colStart = 3;

            Range range1 = ws.Cells[colStart, rowStart] as Range;
            Range range2 = ws.Cells[rows.Count + colStart - 1, props.Length + rowStart - 1] as Range;
            ws.Range[range1, range2].Value2 = elements;
        }

        #region HELPER

        /// <summary>
        /// Returns the string from the text container for the given guid
        /// </summary>
        /// <param name="aTextGuid"></param>
        /// <returns></returns>
        private static string GetTextFromGuid(uint aTextGuid)
        {
            // Reads from the current container on every call, so texts always come from the XPA
            // that is open when the export runs.
            return XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(aTextGuid);
        }

        /// <summary>
        /// Returns the help string from the help container for the given guid
        /// </summary>
        /// <returns></returns>
        private static string GetHelpFromGuid(uint aHelpGuid)
        {
            // Reads help texts from the same text container as GetTextFromGuid.
            return XpaDataContainerBase.Current().TextContainer.GetHelpTextFromDictionary(aHelpGuid);
        }

        /// <summary>
        /// Returns the device name for the topobgraphie device given by device guid
        /// </summary>
        /// <param name="aDeviceGuid"></param>
        /// <returns></returns>
        private static string GetDeviceName(uint aDeviceGuid)
        {
            string deviceName = XpaDataContainerBase.Current().TextContainer.GetTextFromDictionary(aDeviceGuid);
            // A null lookup result is turned into an empty string, so the device name cell is
            // never null.
            if (string.IsNullOrEmpty(deviceName))
            {
                deviceName = string.Empty;
            }
            return deviceName;
        }

        /// <summary>
        /// Filters the given text by removing leading and trailing null characters
        /// </summary>
        /// <param name="aText"></param>
        /// <returns></returns>
        private static string Filter(string aText)
        {
            // Strips NUL characters only at the ends, for example "AB\0\0" becomes "AB"; inner
            // characters and spaces are kept.
            return aText.Trim('\0');
        }

        /// <summary>
        /// Localize the given access level
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public static string LocalizeAccessLevel(EAccessLevel level)
        {
            // Used both for the access level cell and for the Write column; a value without a case
            // gives the literal "UNKNOWN".
            switch (level)
            {
                case EAccessLevel.EE_AL_DEALER:
                    return AppResources.AccessLevel_Dealer;
                case EAccessLevel.EE_AL_DEVELOPER:
                    return AppResources.AccessLevel_Developer;
                case EAccessLevel.EE_AL_FACTORY:
                    return AppResources.AccessLevel_Factory;
                case EAccessLevel.EE_AL_OEM:
                    return AppResources.AccessLevel_Oem;
                case EAccessLevel.EE_AL_SERVICE:
                    return AppResources.AccessLevel_Service;
                case EAccessLevel.EE_AL_SUBSIDIARY:
                    return AppResources.AccessLevel_Subsidiary;
                case EAccessLevel.EE_AL_USER:
                    return AppResources.AccessLevel_User;
                default:
                    return "UNKNOWN";
            }
        }

        /// <summary>
        /// Releases the given object
        /// </summary>
        /// <param name="obj"></param>
        private void releaseObject(object obj)
        {
            try
            {
                // Releases this reference to the COM object; any exception, such as one for a null
                // argument, is swallowed so the remaining releases in CreateReport still run.
                Marshal.ReleaseComObject(obj);
                obj = null;
            }
            catch (Exception)
            {
                obj = null;
            }
        }
        #endregion
    }
}
