// Stand-in for the commercial Winnovative.ExcelLib library (worksheet, page setup and cell
// ranges), which no package source serves. Cells, styles and page settings go straight into an
// NPOI sheet.
using System;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Winnovative.ExcelLib
{
    /// <summary>
    /// Paper sizes; the values are the Excel paper size codes.
    /// </summary>
    public enum ExcelPagePaperSize
    {
        /// <summary>11 x 17 inches.</summary>
        TabloidPaper = 3
    }

    public enum ExcelPageOrientation
    {
        Portrait,
        Landscape
    }

    /// <summary>
    /// One worksheet. Cells are addressed 1-based as [row, column], ranges as
    /// [firstRow, firstColumn, lastRow, lastColumn] or by an A1-style address such as "A1" or "A1:C3".
    /// </summary>
    public class ExcelWorksheet
    {
        internal readonly ExcelWorkbook Workbook;
        internal readonly ISheet Sheet;

        internal ExcelWorksheet(ExcelWorkbook workbook, ISheet sheet)
        {
            Workbook = workbook;
            Sheet = sheet;
            PageSetup = new ExcelPageSetup(sheet);
        }

        public string Name
        {
            get { return Sheet.SheetName; }
            set { Workbook.Book.SetSheetName(Workbook.Book.GetSheetIndex(Sheet), value); }
        }

        public ExcelPageSetup PageSetup { get; private set; }

        public ExcelRange this[int row, int column]
        {
            get { return new ExcelRange(this, row - 1, column - 1, row - 1, column - 1); }
        }

        public ExcelRange this[int firstRow, int firstColumn, int lastRow, int lastColumn]
        {
            get { return new ExcelRange(this, firstRow - 1, firstColumn - 1, lastRow - 1, lastColumn - 1); }
        }

        public ExcelRange this[string address]
        {
            get
            {
                CellRangeAddress range = CellRangeAddress.ValueOf(address);
                return new ExcelRange(this, range.FirstRow, range.FirstColumn, range.LastRow, range.LastColumn);
            }
        }
    }

    /// <summary>
    /// Print settings of a worksheet. Margins are in inches; footer formats use the Excel codes
    /// (&amp;P page, &amp;F file name, &amp;D date).
    /// </summary>
    public class ExcelPageSetup
    {
        private readonly ISheet sheet;
        private ExcelPagePaperSize paperSize;

        internal ExcelPageSetup(ISheet sheet)
        {
            this.sheet = sheet;
        }

        public ExcelPagePaperSize PaperSize
        {
            get { return paperSize; }
            set
            {
                paperSize = value;
                sheet.PrintSetup.PaperSize = (short)value;
            }
        }

        public ExcelPageOrientation Orientation
        {
            get { return sheet.PrintSetup.Landscape ? ExcelPageOrientation.Landscape : ExcelPageOrientation.Portrait; }
            set { sheet.PrintSetup.Landscape = value == ExcelPageOrientation.Landscape; }
        }

        public double LeftMargin
        {
            get { return sheet.GetMargin(MarginType.LeftMargin); }
            set { sheet.SetMargin(MarginType.LeftMargin, value); }
        }

        public double RightMargin
        {
            get { return sheet.GetMargin(MarginType.RightMargin); }
            set { sheet.SetMargin(MarginType.RightMargin, value); }
        }

        public double TopMargin
        {
            get { return sheet.GetMargin(MarginType.TopMargin); }
            set { sheet.SetMargin(MarginType.TopMargin, value); }
        }

        public double BottomMargin
        {
            get { return sheet.GetMargin(MarginType.BottomMargin); }
            set { sheet.SetMargin(MarginType.BottomMargin, value); }
        }

        public string LeftFooterFormat
        {
            get { return sheet.Footer.Left; }
            set { sheet.Footer.Left = value; }
        }

        public string CenterFooterFormat
        {
            get { return sheet.Footer.Center; }
            set { sheet.Footer.Center = value; }
        }

        public string RightFooterFormat
        {
            get { return sheet.Footer.Right; }
            set { sheet.Footer.Right = value; }
        }
    }
}
