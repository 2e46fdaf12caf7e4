/*
 * Master-data row for an API error: an APIErrorType plus five free string parameters, read by
 * MessagePack member index.
 */
using System;
using MsgPack.Serialization;

namespace Master.Entity
{
	[System.Serializable]
	public class APIErrorParam
	{
		[MessagePackMember(0)]
		public int id;

		[MessagePackMember(1)]
		public APIErrorType type;

		[MessagePackMember(2)]
		public string param_1;

		[MessagePackMember(3)]
		public string param_2;

		[MessagePackMember(4)]
		public string param_3;

		[MessagePackMember(5)]
		public string param_4;

		[MessagePackMember(6)]
		public string param_5;

		/// <summary>
		/// A static constructor runs once, before the first instance is made or a static member is
		/// used, so PrepareType is already called when deserializing starts.
		/// </summary>
		static APIErrorParam()
		{
			Network.Util.MsgPackManager.PrepareType<APIErrorParam>();
		}
	}
}
