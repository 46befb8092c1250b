using System;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using System.Security;
using Attributes;
using Engine;
using Engine.Net;
using Engine.Net.ServerMessage;
using Engine.Net.ServerRequest;
using LitJson;
using Models;
using Payments;
using Server;
using UnityEngine;
using utils;
using Window = Engine.Window;
using Zenject;

namespace Purchases
{
	public class PurchaseReceipt
	{
		public bool isSubscription;

		public string Store { get; private set; }
		public string TransactionID { get; private set; }
		public string Payload { get; private set; }
		public PurchasePayload ParsedPayload { get; private set; }
		
		public static PurchaseReceipt Parse(string receipt, string productID, bool isSubscription)
		{
			PurchaseReceipt result = null;
			try
			{
				result = JsonMapper.ToObject<PurchaseReceipt>(receipt);
				result.isSubscription = isSubscription;
				result.ParseForCurrentPlatform(productID);
			}
			catch (JsonException exception)
			{
				Debug.LogErrorFormat("Receipt parsing exception. Exception msg={0}, stacktrace={1}. Receipt={2}", exception.Message, exception.StackTrace, receipt);
			}
			
			return result;
		}

		private void ParseForCurrentPlatform(string productID)
		{
			LitJson.JsonData googlePayload = LitJson.JsonMapper.ToObject(Payload);
			string json = googlePayload["json"].ToString();
			string signature = googlePayload["signature"].ToString();
			ParsedPayload = new PurchasePayload(json, signature);
			FindPurchaseID();
		}

		public void reparseLostPayload()
		{
			LitJson.JsonData google = LitJson.JsonMapper.ToObject(Payload);
			string json = google["json"].ToString();
			string signature = google["signature"].ToString();
			ParsedPayload = new PurchasePayload(json, signature);
			FindPurchaseID();
		}

		private void FindPurchaseID()
		{
			PayloadJSON payloadJSON = ParsedPayload.ParsedJson;
			string purchaseToken = payloadJSON.purchaseToken;
			if (string.IsNullOrEmpty(TransactionID) || TransactionID == purchaseToken)
			{
				string purchaseTime = payloadJSON.purchaseTime.ToString();
				string md5 = HashUtil.md5HexDigest(purchaseToken + purchaseTime);
				Debug.LogFormat("TransactionID is null or equals to PurchaseToken. Use TransactionID as PurchaseToken+PurchaseTime MD5. TransactionID={0} PurchaseToken={1}, PurchaseTime={2}, MD5={3}", 
					TransactionID, purchaseToken, purchaseTime, md5);
				TransactionID = md5;
			}
			else
			{
				Debug.LogFormat ("TransactionID is not null. It will be used without changes. TransactionID={0}", TransactionID);
			}
		}		
	}

}
