using System;
using System.Text;

/// <summary>
/// This file defines the TimeExtensions class, which holds all extensions which have
/// to do with time manipulation and conversion.
/// </summary>
namespace DorreMex.Framework.Extensions
{	
	public static class TimeExtensions
	{
		/// <summary>
		/// Returns the number of seconds between this DateTime and the current time
		/// </summary>
		/// <param name="value">The DateTime to convert</param>
		/// <returns>The seconds between this DateTime and the current time</returns>
		public static int SecondsAfterNow(this DateTime value)
		{
			// Compares against local DateTime.Now, so value should be local time. Past times give
			// negative counts, and fractions truncate toward zero.
			return (int)(value - DateTime.Now).TotalSeconds;
		}
		
		
		/// <summary>
		/// Converts a DateTime to Unix Timestamp.
		/// </summary>
		/// <param name="value">A DateTime</param>
		/// <returns>Unix Timestamp</returns>
		public static int ToTimestamp(this DateTime value)
		{
			// Subtraction ignores DateTime.Kind, so value must already be UTC to give a true Unix
			// timestamp.
			return (int)value.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
		}
		
		/// <summary>
		/// Converts an integer seconds value to a string countdown.
		/// </summary>
		/// <param name="seconds">The number of seconds to convert</param>
		/// <param name="hasHours">Whether to include hours or not</param>
		/// <returns>The string value that represents the countdown</returns>
		public static string ToCountdownString(this int seconds, bool hasHours)
		{
			StringBuilder timeString = new StringBuilder();
			if (hasHours)
			{
				int hours = seconds / 3600;
				seconds -= hours * 3600;
				// The ":" in "00:" is literal text, so 1 hour prints "01:".
				timeString.Append(hours.ToString("00:"));
			}
			// Without hours, minutes are not capped: 3725 gives "62:05", and with hours it gives
			// "01:02:05". Expects non-negative seconds.
			int minutes = seconds / 60;
			seconds -= minutes * 60;
			timeString.Append(minutes.ToString("00:"));
			timeString.Append(seconds.ToString("00"));
			return timeString.ToString();
		}
	}
}
