using System.IO;
using PdfSharp.Fonts;

namespace TaldaLia.Auxiliary
{
	/// <summary>
	/// Gives PDFsharp a font where the system supplies none it knows (e.g. Linux): every family is
	/// drawn with DejaVu Sans (Debian package fonts-dejavu-core), italic is simulated.
	/// </summary>
	public class PdfFontResolver : IFontResolver
	{
		private const string FontFolder = "/usr/share/fonts/truetype/dejavu/";

		public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
		{
			return new FontResolverInfo(bold ? "DejaVuSans-Bold" : "DejaVuSans", false, italic);
		}

		public byte[] GetFont(string faceName)
		{
			return File.ReadAllBytes(FontFolder + faceName + ".ttf");
		}
	}
}
