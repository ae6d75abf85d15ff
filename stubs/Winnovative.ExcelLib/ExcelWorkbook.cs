// Stand-in for the commercial Winnovative.ExcelLib library (ExcelWorkbook and its document
// properties, worksheet and style collections), which no package source serves. It holds only the
// members the program calls and hands the Excel 97 (.xls) file format on to NPOI.
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;

namespace Winnovative.ExcelLib
{
    /// <summary>
    /// File format of a workbook.
    /// </summary>
    public enum ExcelWorkbookFormat
    {
        /// <summary>Excel 97-2003 binary workbook (.xls).</summary>
        Excel97
    }

    /// <summary>
    /// A workbook; a new one holds one empty worksheet.
    /// </summary>
    public class ExcelWorkbook
    {
        internal readonly HSSFWorkbook Book;
        /// <summary>The style objects by the index of the NPOI cell style behind them.</summary>
        internal readonly Dictionary<short, ExcelCellStyle> StylesByIndex = new Dictionary<short, ExcelCellStyle>();
        private readonly ExcelWorksheetsCollection worksheets;

        public ExcelWorkbook(ExcelWorkbookFormat format)
        {
            Book = new HSSFWorkbook();
            Book.CreateInformationProperties();
            DocumentProperties = new ExcelDocumentProperties(this);
            Styles = new ExcelCellStylesCollection(this);
            worksheets = new ExcelWorksheetsCollection();
            worksheets.Add(new ExcelWorksheet(this, Book.CreateSheet("Sheet1")));
        }

        /// <summary>
        /// Accepted and kept; it has no effect.
        /// </summary>
        public string LicenseKey { get; set; }

        public ExcelDocumentProperties DocumentProperties { get; private set; }

        public ExcelWorksheetsCollection Worksheets
        {
            get { return worksheets; }
        }

        public ExcelCellStylesCollection Styles { get; private set; }

        /// <summary>
        /// Writes the workbook to the file, replacing an existing one.
        /// </summary>
        public void Save(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                Book.Write(stream, true);
            }
        }

        /// <summary>
        /// Releases the workbook; it cannot be saved afterwards.
        /// </summary>
        public void Close()
        {
            Book.Close();
        }
    }

    /// <summary>
    /// Summary properties stored in the file.
    /// </summary>
    public class ExcelDocumentProperties
    {
        private readonly ExcelWorkbook workbook;

        internal ExcelDocumentProperties(ExcelWorkbook workbook)
        {
            this.workbook = workbook;
        }

        public string Subject
        {
            get { return workbook.Book.SummaryInformation.Subject; }
            set { workbook.Book.SummaryInformation.Subject = value; }
        }

        public string Comments
        {
            get { return workbook.Book.SummaryInformation.Comments; }
            set { workbook.Book.SummaryInformation.Comments = value; }
        }
    }

    /// <summary>
    /// The worksheets of a workbook, by 0-based index.
    /// </summary>
    public class ExcelWorksheetsCollection
    {
        private readonly List<ExcelWorksheet> sheets = new List<ExcelWorksheet>();

        internal void Add(ExcelWorksheet sheet)
        {
            sheets.Add(sheet);
        }

        public ExcelWorksheet this[int index]
        {
            get { return sheets[index]; }
        }
    }

    /// <summary>
    /// The named cell styles of a workbook.
    /// </summary>
    public class ExcelCellStylesCollection
    {
        private readonly ExcelWorkbook workbook;
        private readonly Dictionary<string, ExcelCellStyle> styles = new Dictionary<string, ExcelCellStyle>();

        internal ExcelCellStylesCollection(ExcelWorkbook workbook)
        {
            this.workbook = workbook;
        }

        /// <summary>
        /// Creates a new style with the workbook's default font and no fill or borders. A name
        /// that is already taken throws ArgumentException.
        /// </summary>
        public ExcelCellStyle AddStyle(string name)
        {
            if (styles.ContainsKey(name))
                throw new ArgumentException("A style named '" + name + "' already exists.", "name");
            ExcelCellStyle style = new ExcelCellStyle(workbook, null);
            styles.Add(name, style);
            return style;
        }
    }
}
