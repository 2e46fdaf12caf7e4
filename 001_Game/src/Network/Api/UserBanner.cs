/*
 * Holds one banner entry as a MessagePack-serializable record with an id, sort value, asset id,
 * start and end values and four free string parameters, built empty or from all nine values.
 */
using System;
using MsgPack;
using MsgPack.Serialization;
using Network.Util;

namespace Network.Api
{
	[Serializable]
	public class UserBanner {
			[MessagePackMember(0)] public int    id;
      [MessagePackMember(1)] public int    sort;
      [MessagePackMember(2)] public string asset_id;
      [MessagePackMember(3)] public uint   start_date;
      [MessagePackMember(4)] public uint   end_date;
      [MessagePackMember(5)] public string param_1;
      [MessagePackMember(6)] public string param_2;
      [MessagePackMember(7)] public string param_3;
      [MessagePackMember(8)] public string param_4;
 

		/// <summary>
		/// A static constructor runs once before the type is first used, so this preparation
		/// happens before any instance exists.
		/// </summary>
		static UserBanner(){
			MsgPackManager.PrepareType<UserBanner>();
		}
    
    public UserBanner(){
    }

    public UserBanner(
        int    id,
        int    sort,
				string asset_id,
        uint   start_date,
        uint   end_date,
        string param_1,
        string param_2,
        string param_3,
        string param_4
      ) {

      // Values are stored exactly as given, with no check that start_date comes before end_date.
      this.id         = id;
      this.sort       = sort;
      this.asset_id   = asset_id;
      this.start_date = start_date;
      this.end_date   = end_date;
      this.param_1    = param_1;
      this.param_2    = param_2;
      this.param_3    = param_3;
      this.param_4    = param_4;
    }
	}
}
