// Stand-in for the DevToDev analytics SDK: every event is printed to the log and nothing is sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DevToDev
{
	public enum Gender
	{
		Male,
		Female
	}

	public class CustomEventParams
	{
		private readonly Dictionary<string, object> _params = new Dictionary<string, object>();

		public void AddParam(string key, object value)
		{
			_params[key] = value;
		}

		public override string ToString()
		{
			return "{" + string.Join(", ", _params.Select(p => p.Key + "=" + p.Value)) + "}";
		}
	}

	public class LocationEventParams
	{
		private int _difficulty;

		public void SetDifficulty(int difficulty)
		{
			_difficulty = difficulty;
		}

		public override string ToString()
		{
			return "{difficulty=" + _difficulty + "}";
		}
	}

	public static class Analytics
	{
		public class UserData
		{
			public void SetUserData(Dictionary<string, object> data)
			{
				log("user data {" + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)) + "}");
			}
		}

		public static UserData ActiveUser { get; } = new UserData();

		public static void CustomEvent(string eventName, CustomEventParams eventParams)
		{
			log("event " + eventName + " " + eventParams);
		}

		public static void InAppPurchase(string purchaseId, string purchaseType, int purchaseAmount, Dictionary<string, int> resources)
		{
			log("in-app purchase " + purchaseId + " " + purchaseType + " x" + purchaseAmount + " for {"
				+ string.Join(", ", resources.Select(p => p.Key + "=" + p.Value)) + "}");
		}

		public static void LevelUp(int level)
		{
			log("level up " + level);
		}

		public static void RealPayment(string transactionId, float inAppPrice, string inAppName, string inAppCurrencyISOCode)
		{
			log("real payment " + transactionId + " " + inAppName + " " + inAppPrice + " " + inAppCurrencyISOCode);
		}

		public static void StartProgressionEvent(string locationName, LocationEventParams eventParams)
		{
			log("start progression " + locationName + " " + eventParams);
		}

		public static void Tutorial(int step)
		{
			log("tutorial " + step);
		}

		private static void log(string message)
		{
			Debug.Log("DevToDev :: " + message);
		}
	}
}
