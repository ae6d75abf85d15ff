// Stand-in for the commercial Winnovative.ExcelLib library (cell styles: fill, font, borders),
// which no package source serves. Each style is backed by an NPOI cell style and font, so a change
// shows in every cell that uses the style.
using System.Drawing;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;

namespace Winnovative.ExcelLib
{
    public enum ExcelCellFillType
    {
        NoFill,
        SolidFill
    }

    public enum ExcelCellBorderIndex
    {
        EdgeLeft,
        EdgeRight,
        EdgeTop,
        EdgeBottom
    }

    public enum ExcelCellLineStyle
    {
        NoLine,
        Thin
    }

    /// <summary>
    /// A cell style: fill, font and the four cell borders.
    /// </summary>
    public class ExcelCellStyle
    {
        internal readonly ICellStyle CellStyle;
        internal readonly IFont CellFont;

        /// <summary>
        /// A new style; a copy of source when given, else the workbook's default font with no fill
        /// or borders.
        /// </summary>
        internal ExcelCellStyle(ExcelWorkbook workbook, ExcelCellStyle source)
        {
            HSSFWorkbook book = workbook.Book;
            CellStyle = book.CreateCellStyle();
            CellFont = book.CreateFont();
            ExcelCellStyle from = source;
            if (from != null)
            {
                CellStyle.CloneStyleFrom(from.CellStyle);
                CopyFont(from.CellFont, CellFont);
            }
            else
            {
                CopyFont(book.GetFontAt(0), CellFont);
            }
            CellStyle.SetFont(CellFont);
            workbook.StylesByIndex[CellStyle.Index] = this;

            Fill = new ExcelCellFill(book, CellStyle, from != null ? from.Fill : null);
            Font = new ExcelCellFont(book, CellFont, from != null ? from.Font : null);
            Borders = new ExcelCellBorders(CellStyle);
        }

        public ExcelCellFill Fill { get; private set; }

        public ExcelCellFont Font { get; private set; }

        public ExcelCellBorders Borders { get; private set; }

        private static void CopyFont(IFont from, IFont to)
        {
            to.FontName = from.FontName;
            to.FontHeight = from.FontHeight;
            to.Color = from.Color;
            to.IsBold = from.IsBold;
            to.IsItalic = from.IsItalic;
            to.Underline = from.Underline;
            to.IsStrikeout = from.IsStrikeout;
        }

        /// <summary>
        /// The index of the workbook palette colour nearest to color (the Excel 97 format knows
        /// colours only through its 56-colour palette).
        /// </summary>
        internal static short PaletteIndex(HSSFWorkbook book, Color color)
        {
            HSSFColor found = book.GetCustomPalette().FindSimilarColor(color.R, color.G, color.B);
            return found != null ? found.Indexed : HSSFColor.Automatic.Index;
        }
    }

    /// <summary>
    /// The background of a cell style.
    /// </summary>
    public class ExcelCellFill
    {
        private readonly HSSFWorkbook book;
        private readonly ICellStyle style;
        private ExcelCellFillType fillType;

        internal ExcelCellFill(HSSFWorkbook book, ICellStyle style, ExcelCellFill source)
        {
            this.book = book;
            this.style = style;
            SolidFillOptions = new ExcelSolidFillOptions(this);
            if (source != null)
            {
                fillType = source.fillType;
                SolidFillOptions.backColor = source.SolidFillOptions.backColor;
            }
        }

        public ExcelCellFillType FillType
        {
            get { return fillType; }
            set
            {
                fillType = value;
                style.FillPattern = value == ExcelCellFillType.SolidFill ? FillPattern.SolidForeground : FillPattern.NoFill;
            }
        }

        public ExcelSolidFillOptions SolidFillOptions { get; private set; }

        internal void SetBackColor(Color color)
        {
            // A solid fill pattern paints the foreground colour over the whole cell.
            style.FillForegroundColor = ExcelCellStyle.PaletteIndex(book, color);
        }
    }

    /// <summary>
    /// The colour of a solid fill.
    /// </summary>
    public class ExcelSolidFillOptions
    {
        private readonly ExcelCellFill fill;
        internal Color backColor = Color.Empty;

        internal ExcelSolidFillOptions(ExcelCellFill fill)
        {
            this.fill = fill;
        }

        public Color BackColor
        {
            get { return backColor; }
            set
            {
                backColor = value;
                fill.SetBackColor(value);
            }
        }
    }

    /// <summary>
    /// The font of a cell style.
    /// </summary>
    public class ExcelCellFont
    {
        private readonly HSSFWorkbook book;
        private readonly IFont font;
        private Color color = Color.Black;

        internal ExcelCellFont(HSSFWorkbook book, IFont font, ExcelCellFont source)
        {
            this.book = book;
            this.font = font;
            if (source != null)
                color = source.color;
        }

        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                font.Color = ExcelCellStyle.PaletteIndex(book, value);
            }
        }

        /// <summary>
        /// Size in points.
        /// </summary>
        public double Size
        {
            get { return font.FontHeightInPoints; }
            set { font.FontHeightInPoints = value; }
        }

        public bool Bold
        {
            get { return font.IsBold; }
            set { font.IsBold = value; }
        }

        public bool Italic
        {
            get { return font.IsItalic; }
            set { font.IsItalic = value; }
        }
    }

    /// <summary>
    /// The four borders of a cell style.
    /// </summary>
    public class ExcelCellBorders
    {
        private readonly ICellStyle style;

        internal ExcelCellBorders(ICellStyle style)
        {
            this.style = style;
        }

        public ExcelCellBorder this[ExcelCellBorderIndex index]
        {
            get { return new ExcelCellBorder(style, index); }
        }
    }

    /// <summary>
    /// One border of a cell style.
    /// </summary>
    public class ExcelCellBorder
    {
        private readonly ICellStyle style;
        private readonly ExcelCellBorderIndex index;

        internal ExcelCellBorder(ICellStyle style, ExcelCellBorderIndex index)
        {
            this.style = style;
            this.index = index;
        }

        public ExcelCellLineStyle LineStyle
        {
            get { return Current == BorderStyle.None ? ExcelCellLineStyle.NoLine : ExcelCellLineStyle.Thin; }
            set
            {
                BorderStyle border = value == ExcelCellLineStyle.Thin ? BorderStyle.Thin : BorderStyle.None;
                switch (index)
                {
                    case ExcelCellBorderIndex.EdgeLeft: style.BorderLeft = border; break;
                    case ExcelCellBorderIndex.EdgeRight: style.BorderRight = border; break;
                    case ExcelCellBorderIndex.EdgeTop: style.BorderTop = border; break;
                    case ExcelCellBorderIndex.EdgeBottom: style.BorderBottom = border; break;
                }
            }
        }

        private BorderStyle Current
        {
            get
            {
                switch (index)
                {
                    case ExcelCellBorderIndex.EdgeLeft: return style.BorderLeft;
                    case ExcelCellBorderIndex.EdgeRight: return style.BorderRight;
                    case ExcelCellBorderIndex.EdgeTop: return style.BorderTop;
                    default: return style.BorderBottom;
                }
            }
        }
    }
}
