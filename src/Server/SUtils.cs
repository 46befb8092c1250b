using System;
using System.Collections.Generic;
using System.Linq;

using LitJson;
using Engine.Net;
using UnityEngine;
using externalLib;

namespace Server
{
	/// <summary>
	///This class includes maths methods and methods for encode/decode data
	/// </summary>
	public static class SUtils
	{
		/// <summary>
		/// Unset the specified itemsIds by items.
		/// </summary>
		/// <param name="items">Items JSON mix.</param>
		/// <param name="itemsIds">Items identifiers.</param>
		public static void unset(JsonData items, string[] itemsIds){
			for (int i = 0; i < itemsIds.Length; i++) {
				((System.Collections.IDictionary) items).Remove (itemsIds [i]);
			}
		}

		/// <summary>
		/// Debug hook for query params. Does nothing.
		/// </summary>
		/// <param name="request">JSON mix.</param>
		/// <param name="commandId">Command identifier.</param>
		public static void debugParams(URLRequest request, string commandId){
		}

		/// <summary>
		/// Round the specified value.
		/// </summary>
		/// <param name="value">Value.</param>
		public static int round (this double value){
			// Math.Round uses banker's rounding by default: 2.5 gives 2 and 3.5 gives 4.
			return (int)Math.Round (value);
		}

		public static string timestampToHumanDate(double timestamp) {
			// The epoch has Kind Unspecified, so no local-time conversion happens. The text shows
			// UTC clock time in the current culture's format.
			DateTime dt = new DateTime (1970, 1, 1, 0, 0, 0, 0);

			dt = dt.AddSeconds (timestamp);

			return dt.ToShortDateString()+" "+dt.ToShortTimeString();
		}

		public static bool isDayOver(long unixTime){
			DateTime dt = new DateTime (1970, 1, 1, 0, 0, 0, 0);

			dt = dt.AddSeconds (unixTime);

			// The day is over once now passes the midnight that ends the stamp's day. A stamp at
			// 10:00 on day D expires after 00:00 on D+1.
			DateTime currentDayStart = SUtils.startOfDay (dt.AddDays (1));
			// Compared with UtcNow, so the stamp is treated as UTC seconds.
			return  DateTime.UtcNow.CompareTo (currentDayStart) > 0;
		}

		/// <summary>
		/// Converts to lastest midnight
		/// </summary>
		/// <returns>lastest midnight DateTime .</returns>
		/// <param name="date">Date.</param>
		public static DateTime startOfDay(DateTime date){
			return new DateTime (date.Year, date.Month, date.Day, 0, 0, 0, 0);
		}
	}
}
