/*
 * Formats a duration given in seconds as whole days, hours and minutes, dropping the leftover
 * seconds.
 */
namespace TaldaLia.Auxiliary
{
	public abstract class StringHelper
	{
		public static string SecondsToDaysHoursMinutes(uint seconds, bool withUnit)
		{
			// Example: 93784 s gives 1 day, leaving 7384 s, which is 2 hours, leaving 184 s, which
			// is 3 minutes. The result is "1d 02h 03m " with units, otherwise "1:02:03".
			uint days = seconds / 86400;
			uint hours = (seconds - days * 86400) / 3600;
			uint minutes = (seconds - days * 86400 - hours * 3600) / 60;

			if (withUnit)
				return days.ToString("###0") + "d " + hours.ToString("##00") + "h " + minutes.ToString("##00") + "m ";
			else
				return days.ToString("###0") + ":" + hours.ToString("##00") + ":" + minutes.ToString("##00");
		}
	}
}
