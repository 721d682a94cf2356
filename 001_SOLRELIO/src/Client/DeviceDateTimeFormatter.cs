/*
 * Converts between raw device date fields and .NET dates in both directions. Day and month fields
 * treat 0 as 1, and year fields are offsets from 1900. A packed month-year word keeps the month in
 * its high byte and the year offset in its low byte. A date-time value counts seconds since the
 * start of 1996, and the DownCast methods undo the year and month-year conversions.
 */
using System;
using SOLRELIO.Data;
using DPI.Util;

namespace SOLRELIO.Client
{
	///<summary>
	/// This is a class to convert the device time day and month year translation
	/// to display a meaningful string to the user
	/// Assumptions - 1.36  date value anchored 
	/// </summary>
	public class DeviceDateTimeFormatter
	{
		#region DAY FORMATTER

		/// <summary>
		/// Maps a device value of 0 to 1 and passes every other value through unchanged, with no
		/// range check; MonthFormatter follows the same rule.
		/// </summary>
		public int DayFormatter(object devicedayValue)
		{
			Guard.ArgumentNotNull(devicedayValue, "devicedayValue");

			int calculatedDayValue = 1;
			int deviceDayValue = Convert.ToInt32(devicedayValue);
			if (deviceDayValue == 0)
			{
				calculatedDayValue = 1;
			}
			else
			{
				calculatedDayValue = deviceDayValue;
			}
			return calculatedDayValue;
		}

		#endregion DAY FORMATTER

		#region MONTH FORMATTER

		public int MonthFormatter(object deviceMonthValue)
		{
			Guard.ArgumentNotNull(deviceMonthValue, "deviceMonthValue");

			int calculatedMonthValue = 1;
			int deviceMonthValueFormatter = Convert.ToInt32(deviceMonthValue);
			if (deviceMonthValueFormatter == 0)
			{
				calculatedMonthValue = 1;
			}
			else
			{
				calculatedMonthValue = deviceMonthValueFormatter;
			}
			return calculatedMonthValue;
		}

		#endregion MONTH FORMATTER

		#region YEAR FORMATTER

		/// <summary>
		/// Adds the 1900 anchor: a device value of 124 gives 2024.
		/// </summary>
		public int YearFormatter(object deviceYearValue)
		{
			Guard.ArgumentNotNull(deviceYearValue, "deviceYearValue");

			int deviceYearValueFormatter = Convert.ToInt32(deviceYearValue);
			//ANCHOR DATE
			int calculatedYearValue = 1900;
			calculatedYearValue = calculatedYearValue + deviceYearValueFormatter;
			return calculatedYearValue;
		}

		#endregion YEAR FORMATTER

		#region MONTH YEAR FORMATTER

		/// <summary>
		/// Example: 0x0378 (888) splits into month 3 from the high byte and year 1900 + 0x78 = 2020
		/// from the low byte, giving 1 March 2020. A month of 0 or above 12 makes the DateTime
		/// constructor throw ArgumentOutOfRangeException.
		/// </summary>
		public DateTime MonthYearFormatter(object deviceMonthYearValue)
		{
			Guard.ArgumentNotNull(deviceMonthYearValue, "deviceMonthYearValue");

			int deviceMonthYearValueFormatter = Convert.ToInt32(deviceMonthYearValue);
			int day = 1;
			int month = 1;
			int year = 1900;
			month = (deviceMonthYearValueFormatter & 0xFF00) >> 8;
			year = year + (deviceMonthYearValueFormatter & 0x00FF);
			DateTime calculatedMonthYearValue = new DateTime(year, month, day);
			return calculatedMonthYearValue;
		}

		#endregion MONTH YEAR FORMATTER

		#region DOWNCAST YEAR FORMATER

		/// <summary>
		/// Inverse of YearFormatter: 2024 gives 124.
		/// </summary>
		public int DownCastYearFormatter(object modifiedYearValue)
		{
			Guard.ArgumentNotNull(modifiedYearValue, "modifiedYearValue");

			int modifiedYearValueFormatter = Convert.ToInt32(modifiedYearValue);
			int defaultYear = 1900;
			int dateTimeYearValue = modifiedYearValueFormatter - defaultYear;
			return dateTimeYearValue;
		}

		#endregion DOWNCAST YEAR FORMATER

		#region DOWNCAST MONTHYEAR FORMATTER

		/// <summary>
		/// Downcasts the month year formatter.
		/// </summary>
		/// <param name="modifiedDateValue">The modified date value.</param>
		/// <returns></returns>
		public int DownCastMonthYearFormatter(DateTime modifiedDateValue)
		{
			Guard.ArgumentNotNull(modifiedDateValue, "modifiedDateValue");

			int monthValuePart = 0;
			int yearValuePart = 0;
			int deviceMonthYearValue = 0;
			// Inverse of MonthYearFormatter: 1 March 2020 packs to (3 << 8) + 120 = 888, and the
			// day and time are dropped. The year must lie between 1900 and 2155 for its offset to
			// stay within the low byte.
			monthValuePart = modifiedDateValue.Month << 8;
			yearValuePart = modifiedDateValue.Year - 1900;
			deviceMonthYearValue = monthValuePart + yearValuePart;
			return deviceMonthYearValue;
		}

		#endregion DOWNCAST MONTHYEAR FORMATTER

		#region  RUNIDCONNECTED HOURS FORMATTER

		/// <summary>
		/// Runidconnecteds the hours formatter.
		/// </summary>
		/// <param name="itemValue">The item value.</param>
		/// <returns></returns>
		public string DateTimeHoursFormat(object itemValue)
		{
			// Zero, negative values and null (which Convert.ToInt64 turns into 0) give an empty
			// string. Any other value is decoded and formatted under the current culture, for
			// example as 1-March-20 14:05:09.
			if (Convert.ToInt64(itemValue) > 0 && itemValue != null)
			{
				var calculatedHourValue = String.Empty;
				DateTime runIDConnecteFormattedHoursValue = DateTimeFormat(itemValue);

				calculatedHourValue = string.Format("{0:d-MMMM-yy HH:mm:ss}", runIDConnecteFormattedHoursValue);
				return calculatedHourValue;
			}
			return "";
		}

		#endregion RUNIDCONNECTED HOURS FORMATTER

		#region DATETIME FORMATTER

		/// <summary>
		/// Formats the time because for the year the base is 1996
		/// </summary>
		/// <param name="formateditemValue">The formateditem value.</param>
		/// <returns></returns>
		public DateTime DateTimeFormat(object formateditemValue)
		{
			Guard.ArgumentNotNull(formateditemValue, "formateditemValue");

			long dateTimeComponent = Convert.ToInt64(formateditemValue);
			int[] daysInMonth = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
			int seconds;
			int minutes;
			int hours;
			int day;
			int month = 1;

			// Seconds, minutes and hours are peeled off by repeated division, which leaves whole
			// days since 1 January 1996.
			seconds = (int)(dateTimeComponent % 60);
			dateTimeComponent /= 60;
			minutes = (int)(dateTimeComponent % 60);
			dateTimeComponent /= 60;
			hours = (int)(dateTimeComponent % 24);
			dateTimeComponent /= 24;

			// Compute years elapsed from 1996, then leave result in days
			int year = (int)(1996 + ((dateTimeComponent / 1461) << 2));
			// 1461 is the number of days in a four-year cycle that starts with a leap year, so
			// each full cycle adds four years and the remainder is a day within the cycle.
			dateTimeComponent %= 1461;
			// Day 366 or later falls after the leading leap year, so it is subtracted and the rest
			// is counted in 365-day years. Example: 31,622,400 seconds is 366 days, which gives 1
			// January 1997.
			if (dateTimeComponent >= 366)
			{
				// Year wasn't a leap year (2, 3, or 4 years since last leap)
				dateTimeComponent -= 366;
				year++;
				year += (int)(dateTimeComponent / 365);
				dateTimeComponent %= 365;
			}

			// Is this year a leap, use 29 days for Feb.
			if ((year & 3) == 0)
				daysInMonth[1]++;

			// Compute month of year, and get remaining remainder by days into year
			while (month < 12 && dateTimeComponent >= daysInMonth[month - 1])
			{
				// The month < 12 bound stops the loop at December, so any leftover days can only
				// land there; the remaining count is zero-based, hence the +1 for the day.
				dateTimeComponent -= daysInMonth[month - 1];
				month++;
			}
			day = (int)dateTimeComponent + 1;
			DateTime calculatedDateTimeValue = new DateTime(year, month, day, hours, minutes, seconds);
			return calculatedDateTimeValue;
		}

		#endregion DATETIME FORMATTER
	}
}
