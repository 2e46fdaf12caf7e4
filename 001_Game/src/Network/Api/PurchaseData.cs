// Stands in for the store receipts sent with a purchase, the server's purchase states and the premium currency logs.
using System;
using MsgPack.Serialization;

namespace Network.Api
{
	/// <summary>
	/// The member indices fix the message layout. Keep existing indices unchanged and add new
	/// fields with new indices.
	/// </summary>
	[Serializable]
	public class PurchaseAppleData
	{
		[MessagePackMember(0)] public string transaction_id;
		[MessagePackMember(1)] public string receipt;
	}

	[Serializable]
	public class PurchaseGoogleData
	{
		[MessagePackMember(0)] public string transaction_id;
		[MessagePackMember(1)] public int response_code;
		[MessagePackMember(2)] public string purchase_data_json;
		[MessagePackMember(3)] public string data_signature;
	}

	[Serializable]
	public class PurchaseTransactionStatus
	{
		[MessagePackMember(0)] public string purchase_id;
		[MessagePackMember(1)] public string transaction_id;
		[MessagePackMember(2)] public PurchaseStatus status;
		[MessagePackMember(3)] public bool is_self;
	}

	[Serializable]
	public class HcAddLog
	{
		[MessagePackMember(0)] public uint added_at;
		/// <summary>
		/// HcType starts at FREE = 1, so a default-constructed log holds 0, which matches no named
		/// type.
		/// </summary>
		[MessagePackMember(1)] public HcType hc_type;
		[MessagePackMember(2)] public HcAddType add_type;
		[MessagePackMember(3)] public int amount;
	}

	[Serializable]
	public class HcSpendLog
	{
		[MessagePackMember(0)] public uint spend_at;
		[MessagePackMember(1)] public HcType hc_type;
		/// <summary>
		/// HcSpentType also starts at 1, so 0 matches no named kind of spending.
		/// </summary>
		[MessagePackMember(2)] public HcSpentType spent_type;
		[MessagePackMember(3)] public int amount;
	}
}
