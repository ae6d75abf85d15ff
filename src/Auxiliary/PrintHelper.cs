/*
 * Temporarily changes the Internet Explorer page setup stored in the current user's registry so
 * that printing uses a custom header, no footer, narrow margins, background printing and
 * shrink-to-fit, then puts the previous values back. SaveAndPrepareExplorerSettings and
 * RestoreExplorerSettings work as a pair through the static prepared flag. A second prepare does
 * nothing, so the saved originals are not replaced by the custom values. A restore does nothing
 * unless a prepare came first. The saved values sit in static fields shared across the process.
 */
using Microsoft.Win32;

namespace TaldaLia.Auxiliary
{
	public abstract class PrintHelper
	{
		private static string htmlFooter = "";
		private static string htmlHeader = "";
		private static string htmlMarginBottom = "";
		private static string htmlMarginLeft = "";
		private static string htmlMarginRight = "";
		private static string htmlMarginTop = "";
		private static string printBackground = "";
		private static string shrinkToFit = "";
		private static bool prepared = false;

		public static void SaveAndPrepareExplorerSettings(string headerText)
		{
			if (!prepared)
			{
				// CreateSubKey opens the key with write access and creates it if missing, which
				// the SetValue calls below need.
				RegistryKey printPreferences = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\MICROSOFT\Internet Explorer\PageSetup");
				// Missing values are first filled with defaults, so the reads below never call
				// ToString on null and a restore always has a value to write back.
				if (printPreferences.GetValue("footer") == null)
				{
					printPreferences.SetValue("footer", "&u&b&d");
				}
				if (printPreferences.GetValue("header") == null)
				{
					printPreferences.SetValue("header", "&w&b");
				}
				if (printPreferences.GetValue("margin_bottom") == null)
				{
					printPreferences.SetValue("margin_bottom", "0.75000");
				}
				if (printPreferences.GetValue("margin_left") == null)
				{
					printPreferences.SetValue("margin_left", "0.75000");
				}
				if (printPreferences.GetValue("margin_right") == null)
				{
					printPreferences.SetValue("margin_right", "0.75000");
				}
				if (printPreferences.GetValue("margin_top") == null)
				{
					printPreferences.SetValue("margin_top", "0.75000");
				}
				if (printPreferences.GetValue("Print_Background") == null)
				{
					printPreferences.SetValue("Print_Background", "no");
				}
				if (printPreferences.GetValue("Shrink_To_Fit") == null)
				{
					printPreferences.SetValue("Shrink_To_Fit", "yes");
				}

				// Capture the current values, including any defaults just written, before they are
				// replaced with the print layout.
				htmlFooter = printPreferences.GetValue("footer").ToString();
				htmlHeader = printPreferences.GetValue("header").ToString();
				htmlMarginBottom = printPreferences.GetValue("margin_bottom").ToString();
				htmlMarginLeft = printPreferences.GetValue("margin_left").ToString();
				htmlMarginRight = printPreferences.GetValue("margin_right").ToString();
				htmlMarginTop = printPreferences.GetValue("margin_top").ToString();
				printBackground = printPreferences.GetValue("Print_Background").ToString();
				shrinkToFit = printPreferences.GetValue("Shrink_To_Fit").ToString();

				printPreferences.SetValue("footer", "");
				printPreferences.SetValue("header", headerText);
				printPreferences.SetValue("margin_bottom", "0.39350");
				// The left margin of 0.78750 is twice the 0.39350 used on the other three sides.
				printPreferences.SetValue("margin_left", "0.78750");
				printPreferences.SetValue("margin_right", "0.39350");
				printPreferences.SetValue("margin_top", "0.39350");
				printPreferences.SetValue("Print_Background", "yes");
				printPreferences.SetValue("Shrink_To_Fit", "yes");

				prepared = true;
			}
		}

		/// <summary>
		/// Writes back the values captured by the last prepare. Any change made to these settings
		/// in between is overwritten.
		/// </summary>
		public static void RestoreExplorerSettings()
		{
			if (prepared)
			{
				RegistryKey printPreferences = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\MICROSOFT\Internet Explorer\PageSetup");
				printPreferences.SetValue("footer", htmlFooter);
				printPreferences.SetValue("header", htmlHeader);
				printPreferences.SetValue("margin_bottom", htmlMarginBottom);
				printPreferences.SetValue("margin_left", htmlMarginLeft);
				printPreferences.SetValue("margin_right", htmlMarginRight);
				printPreferences.SetValue("margin_top", htmlMarginTop);
				printPreferences.SetValue("Print_Background", printBackground);
				printPreferences.SetValue("Shrink_To_Fit", shrinkToFit);

				// Clearing the flag lets a later prepare capture fresh originals again.
				prepared = false;
			}
		}
	}
}
