// Stand-in for the commercial Winnovative.ExcelLib library (ExcelRange: text, style, row heights
// and autofit of a block of cells), which no package source serves. The cells live in an NPOI
// sheet.
using System;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Winnovative.ExcelLib
{
    /// <summary>
    /// A rectangular block of cells of one worksheet.
    /// </summary>
    public class ExcelRange
    {
        /// <summary>
        /// Row height per point of font size that AutofitRows gives a single line of text.
        /// </summary>
        private const double LineHeightPerPoint = 1.3;

        private readonly ExcelWorksheet worksheet;
        private readonly int firstRow;
        private readonly int firstColumn;
        private readonly int lastRow;
        private readonly int lastColumn;
        private ExcelCellStyle ownStyle;

        internal ExcelRange(ExcelWorksheet worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            if (firstRow < 0 || firstColumn < 0 || lastRow < firstRow || lastColumn < firstColumn)
                throw new ArgumentOutOfRangeException("range", "Invalid cell range.");
            this.worksheet = worksheet;
            this.firstRow = firstRow;
            this.firstColumn = firstColumn;
            this.lastRow = lastRow;
            this.lastColumn = lastColumn;
        }

        private ISheet Sheet
        {
            get { return worksheet.Sheet; }
        }

        /// <summary>
        /// The text of the first cell; setting it writes the text into every cell of the range.
        /// </summary>
        public string Text
        {
            get
            {
                ICell cell = FindCell(firstRow, firstColumn);
                return cell == null ? string.Empty : cell.ToString();
            }
            set
            {
                for (int r = firstRow; r <= lastRow; r++)
                    for (int c = firstColumn; c <= lastColumn; c++)
                        GetCell(r, c).SetCellValue(value);
            }
        }

        /// <summary>
        /// Setting gives every cell of the range the style, shared with all other cells that use
        /// it. Getting gives the range a style of its own (a copy of its first cell's style), so
        /// that changing it changes only these cells.
        /// </summary>
        public ExcelCellStyle Style
        {
            get
            {
                if (ownStyle == null || !AllCellsUse(ownStyle))
                {
                    ExcelCellStyle current = StyleOf(GetCell(firstRow, firstColumn));
                    ownStyle = new ExcelCellStyle(worksheet.Workbook, current);
                    Apply(ownStyle);
                }
                return ownStyle;
            }
            set
            {
                Apply(value);
            }
        }

        /// <summary>
        /// Height of the first row; setting it sets every row of the range.
        /// </summary>
        public double RowHeightInPoints
        {
            get
            {
                IRow row = Sheet.GetRow(firstRow);
                return row == null ? Sheet.DefaultRowHeightInPoints : row.HeightInPoints;
            }
            set
            {
                for (int r = firstRow; r <= lastRow; r++)
                    GetRow(r).HeightInPoints = (float)value;
            }
        }

        /// <summary>
        /// Gives each row of the range the height its largest font needs, times the number of text
        /// lines in that cell; a row without text gets the sheet's default height.
        /// </summary>
        public void AutofitRows()
        {
            for (int r = firstRow; r <= lastRow; r++)
            {
                IRow row = GetRow(r);
                double height = 0;
                foreach (ICell cell in row)
                {
                    string text = cell.ToString();
                    if (string.IsNullOrEmpty(text))
                        continue;
                    int lines = text.Split('\n').Length;
                    IFont font = worksheet.Workbook.Book.GetFontAt(cell.CellStyle.FontIndex);
                    height = Math.Max(height, font.FontHeightInPoints * LineHeightPerPoint * lines);
                }
                // Row heights are kept in quarter points.
                row.HeightInPoints = height > 0 ? (float)(Math.Ceiling(height * 4) / 4) : Sheet.DefaultRowHeightInPoints;
            }
        }

        /// <summary>
        /// Gives each column of the range the width its widest text needs, measured over the rows
        /// of the range only. Columns without text keep their width.
        /// </summary>
        public void AutofitColumns()
        {
            for (int c = firstColumn; c <= lastColumn; c++)
            {
                double width = MeasureColumn(c);
                if (width <= 0)
                    continue;
                // Column widths are kept in 1/256 of a character, at most 255 characters.
                Sheet.SetColumnWidth(c, (int)Math.Min(width * 256, 255 * 256));
            }
        }

        /// <summary>
        /// Width of the widest text of column c within the range, in characters of the default
        /// font. NPOI measures with the real font; where it finds no font files it cannot, and the
        /// width is estimated from the character count and the font size instead.
        /// </summary>
        private double MeasureColumn(int c)
        {
            try
            {
                return SheetUtil.GetColumnWidth(Sheet, c, false, firstRow, lastRow);
            }
            catch (Exception)
            {
            }

            double width = 0;
            for (int r = firstRow; r <= lastRow; r++)
            {
                ICell cell = FindCell(r, c);
                if (cell == null)
                    continue;
                IFont font = worksheet.Workbook.Book.GetFontAt(cell.CellStyle.FontIndex);
                double defaultSize = worksheet.Workbook.Book.GetFontAt(0).FontHeightInPoints;
                foreach (string line in cell.ToString().Split('\n'))
                    width = Math.Max(width, (line.Length + 1) * font.FontHeightInPoints / defaultSize);
            }
            return width;
        }

        private void Apply(ExcelCellStyle style)
        {
            for (int r = firstRow; r <= lastRow; r++)
                for (int c = firstColumn; c <= lastColumn; c++)
                    GetCell(r, c).CellStyle = style.CellStyle;
        }

        private bool AllCellsUse(ExcelCellStyle style)
        {
            for (int r = firstRow; r <= lastRow; r++)
                for (int c = firstColumn; c <= lastColumn; c++)
                {
                    ICell cell = FindCell(r, c);
                    if (cell == null || cell.CellStyle.Index != style.CellStyle.Index)
                        return false;
                }
            return true;
        }

        /// <summary>
        /// The style object behind a cell, or null while the cell has the workbook default.
        /// </summary>
        private ExcelCellStyle StyleOf(ICell cell)
        {
            ExcelCellStyle style;
            worksheet.Workbook.StylesByIndex.TryGetValue(cell.CellStyle.Index, out style);
            return style;
        }

        private IRow GetRow(int r)
        {
            return Sheet.GetRow(r) ?? Sheet.CreateRow(r);
        }

        private ICell GetCell(int r, int c)
        {
            IRow row = GetRow(r);
            return row.GetCell(c) ?? row.CreateCell(c);
        }

        private ICell FindCell(int r, int c)
        {
            IRow row = Sheet.GetRow(r);
            return row == null ? null : row.GetCell(c);
        }
    }
}
