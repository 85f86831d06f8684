// Stands in for Microsoft.Office.Interop.Excel (Excel is a host program, not rebuilt here): the
// members the parameter export calls. A workbook added from a template has the template's sheets,
// empty; it keeps the values written to cells in memory, so they can be read back, and writes no file.
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Collections.Generic;
    using System.IO.Compression;
    using System.Linq;
    using System.Xml.Linq;

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1,
    }

    public enum XlFixedFormatType
    {
        xlTypePDF = 0,
    }

    public class Application
    {
        public bool Visible { get; set; }

        public bool DisplayAlerts { get; set; }

        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit()
        {
        }
    }

    public class Workbooks : List<Workbook>
    {
        /// <summary>
        /// Adds a workbook with the sheets of the template file (an .xltx, a zip whose
        /// xl/workbook.xml names them), empty.
        /// </summary>
        public Workbook Add(object template)
        {
            var workbook = new Workbook { Template = template };
            foreach (var name in SheetNames((string)template))
            {
                workbook.Sheets.Add(name);
            }

            base.Add(workbook);
            return workbook;
        }

        private static string[] SheetNames(string path)
        {
            using (var package = ZipFile.OpenRead(path))
            using (var stream = package.GetEntry("xl/workbook.xml").Open())
            {
                return XDocument.Load(stream).Descendants().Where(e => e.Name.LocalName == "sheet").Select(e => (string)e.Attribute("name")).ToArray();
            }
        }
    }

    public class Workbook
    {
        public object Template { get; set; }

        public Sheets Sheets { get; } = new Sheets();

        public void SaveAs(object filename, object fileFormat, object password, object writeResPassword, object readOnlyRecommended, object createBackup,
            XlSaveAsAccessMode accessMode, object conflictResolution, object addToMru, object textCodepage, object textVisualLayout, object local)
        {
        }

        public void ExportAsFixedFormat(XlFixedFormatType type, object filename, object quality, object includeDocProperties, object ignorePrintAreas,
            object from, object to, object openAfterPublish, object fixedFormatExtClassPtr)
        {
        }

        public void Close(object saveChanges, object filename, object routeWorkbook)
        {
        }
    }

    public class Sheets
    {
        private readonly Dictionary<string, Worksheet> _sheets = new Dictionary<string, Worksheet>();

        /// <summary>
        /// The sheet of that name; like Excel, a name the workbook lacks throws.
        /// </summary>
        public Worksheet this[object name]
        {
            get
            {
                if (!_sheets.TryGetValue(name.ToString(), out var sheet))
                {
                    throw new ArgumentException("The workbook has no sheet " + name);
                }

                return sheet;
            }
        }

        internal void Add(string name) => _sheets[name] = new Worksheet(name);
    }

    public class PageSetup
    {
        public string CenterHeader { get; set; }

        public string LeftFooter { get; set; }
    }

    public class Worksheet
    {
        private readonly Dictionary<(int Row, int Column), object> _values = new Dictionary<(int Row, int Column), object>();

        public Worksheet(string name)
        {
            Name = name;
            Cells = new Microsoft.Office.Interop.Excel.Range(this, 1, 1, int.MaxValue, int.MaxValue);
            Range = new RangeAccessor();
        }

        public string Name { get; }

        public PageSetup PageSetup { get; } = new PageSetup();

        public Microsoft.Office.Interop.Excel.Range Cells { get; }

        public RangeAccessor Range { get; }

        internal object GetValue(int row, int column) => _values.TryGetValue((row, column), out var value) ? value : null;

        internal void SetValue(int row, int column, object value) => _values[(row, column)] = value;
    }

    /// <summary>
    /// Worksheet.Range[cell1, cell2]: the block between two cells.
    /// </summary>
    public class RangeAccessor
    {
        public Range this[object cell1, object cell2]
        {
            get
            {
                var first = (Range)cell1;
                var last = (Range)cell2;
                return new Range(first.Sheet, first.Row, first.Column, last.Row, last.Column);
            }
        }
    }

    public class Range
    {
        internal Range(Worksheet sheet, int row, int column, int lastRow, int lastColumn)
        {
            Sheet = sheet;
            Row = row;
            Column = column;
            LastRow = lastRow;
            LastColumn = lastColumn;
        }

        internal Worksheet Sheet { get; }

        public int Row { get; }

        public int Column { get; }

        internal int LastRow { get; }

        internal int LastColumn { get; }

        /// <summary>
        /// The cell at that row and column, counted from this range's first cell (1-based).
        /// </summary>
        public Range this[object row, object column]
        {
            get
            {
                var r = Row + (int)row - 1;
                var c = Column + (int)column - 1;
                return new Range(Sheet, r, c, r, c);
            }
        }

        /// <summary>
        /// The value of the first cell; setting it fills every cell of the range.
        /// </summary>
        public object Value
        {
            get => Sheet.GetValue(Row, Column);
            set => Value2 = value;
        }

        /// <summary>
        /// Setting a two-dimensional array writes it cell by cell from the first cell; any other
        /// value fills every cell of the range.
        /// </summary>
        public object Value2
        {
            get => Sheet.GetValue(Row, Column);
            set
            {
                if (value is object[,] block)
                {
                    for (var i = 0; i < block.GetLength(0) && Row + i <= LastRow; i++)
                    {
                        for (var j = 0; j < block.GetLength(1) && Column + j <= LastColumn; j++)
                        {
                            Sheet.SetValue(Row + i, Column + j, block[i, j]);
                        }
                    }

                    return;
                }

                for (var r = Row; r <= LastRow; r++)
                {
                    for (var c = Column; c <= LastColumn; c++)
                    {
                        Sheet.SetValue(r, c, value);
                    }
                }
            }
        }
    }
}
