/*
 * Converts dates and times to and from text, preferring German culture formatting as a fixed form
 * independent of the machine. DateTime.MinValue means "no date" in both directions: it formats as
 * an empty string, and parsing returns it for text that neither the German nor the current culture
 * accepts.
 */
using System;

using System.Globalization;

namespace TaldaLia.Auxiliary
{
	internal abstract class DateTimeHelper
	{
		public static string DateToFixedString(DateTime datetime)
		{
			if (datetime == DateTime.MinValue)
				return "";

			return datetime.ToString("d", new CultureInfo("de-DE"));
		}

		public static DateTime FixedStringToDate(string text)
		{
			try
			{
				return DateTime.Parse(text, new CultureInfo("de-DE"));
			}
			catch (Exception)
			{
			}

			// If the German parse fails, retry with the current culture. Exceptions from both
			// attempts are swallowed.
			try
			{
				return DateTime.Parse(text);
			}
			catch (Exception)
			{
			}

			return DateTime.MinValue;
		}

		public static string DateToLocalString(DateTime datetime)
		{
			if (datetime == DateTime.MinValue)
				return "";

			// Unlike DateToFixedString, this uses the current culture, so the text varies by
			// machine.
			return datetime.ToString("d");
		}

		public static string TimeToString(DateTime datetime)
		{
			return datetime.ToString("T", new CultureInfo("de-DE"));
		}

		public static DateTime StringToTime(string text)
		{
			try
			{
				return DateTime.Parse(text, new CultureInfo("de-DE"));
			}
			catch (Exception)
			{
			}

			try
			{
				return DateTime.Parse(text);
			}
			catch (Exception)
			{
			}

			return DateTime.MinValue;
		}
	}
}
