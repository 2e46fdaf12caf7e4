/*
 * Parses a store receipt JSON into its Store, TransactionID and Payload fields, then parses
 * Payload again as the Google Play json/signature pair. It converts the result into the request
 * data the server expects for Apple or Google purchases.
 */
using System;
using Network.Api;

namespace Game.Network
{
	public class Receipt
	{
		public string Store;
		public string TransactionID;
		public string Payload;

		[Serializable]
		public class GooglePlayPayload
		{
			public string json;
			public string signature;
		}

		public GooglePlayPayload googlePlayPayload;

		public static Receipt CreateReceipt(string json)
		{
			var res = UnityEngine.JsonUtility.FromJson<Receipt>(json);
			res.googlePlayPayload = UnityEngine.JsonUtility.FromJson<GooglePlayPayload>(res.Payload);

			UnityEngine.Debug.Log(UnityEngine.JsonUtility.ToJson(res, true));

			return res;
		}

		/// <summary>
		/// Apple data takes the raw Payload string as its receipt, but CreateReceipt still tries to
		/// parse Payload as Google Play JSON.
		/// </summary>
		public static PurchaseAppleData CreatePurchaseAppleData(string json)
		{
			Receipt receiptData = CreateReceipt(json);

			PurchaseAppleData purchaseAppleData = new PurchaseAppleData();
			purchaseAppleData.transaction_id = receiptData.TransactionID;
			purchaseAppleData.receipt = receiptData.Payload;

			return purchaseAppleData;
		}
		
		public static PurchaseGoogleData CreatePurchaseGoogleData(string json)
		{
			Receipt receiptData = CreateReceipt(json);

			PurchaseGoogleData purchaseGoogleData = new PurchaseGoogleData();
			// response_code is always sent as 0, and the signature and purchase JSON come from the
			// parsed inner payload.
			purchaseGoogleData.response_code = 0;
			purchaseGoogleData.data_signature = receiptData.googlePlayPayload.signature;
			purchaseGoogleData.purchase_data_json = receiptData.googlePlayPayload.json;
			purchaseGoogleData.transaction_id = receiptData.TransactionID;

			return purchaseGoogleData;
		}
	}
}
