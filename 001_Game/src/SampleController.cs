using System.Collections;
using UnityEngine;
using Network;
using Test.Presetter;
using System;
using Network.Api;
using Network.Http;
using Game.Network;
using Engine.Common;
using Game.Scene.Battle;

/// <summary>
/// 通信API(RPC)検証をエディタで実行するクラス
/// 検証するときは、BootBehaviourを無効にしたシーンで
/// 空のゲームオブジェクトにこのスクリプトをアタッチすること
/// </summary>
public class SampleController : MonoBehaviour {

	IEnumerator Start(){

		#if STAGING_BUILD
		Debug.Log ("STAGING_BUILD");
		Config.GetTimestampForMaintenanceCheck = () => Network.Util.DateTimeUtil.ToUtcUnixTime(DateTime.Now);
		Config.DevelopmentAuthCode = "YOUR_DEVELOPMENT_AUTH_CODE";
		Config.EncryptKey = "YOUR_ENCRYPT_KEY";
		Config.ApiEndPoint = Game.Constants.gameServerURL;
		Config.MaintenanceJsonURL = Game.Constants.maintServerEndPoint + Game.Constants.maintJsonPath + "maintenance.json";
        Config.DefaultSerializeType = Network.Util.SerializeType.MsgPackCliArray;
		#endif
		Debug.Log ("TotalResponseSize:" + RpcHttpClient.TotalSize);

		yield break;
	}

	private IEnumerator MasterDataSample () {

		var req_public = new PublicMasterGetRequest ();
		yield return req_public.Call ();
		Master.Util.Loader.Load (req_public.GetResponse ().data);

		Debug.Log ("dump public worlds");
		Master.Worlds.List.ForEach (e => {
			Debug.Log (JsonUtility.ToJson(e));
		});

		Debug.Log ("dump public consts");
		Master.Consts.List.ForEach (e => {
			Debug.Log (JsonUtility.ToJson(e));
		});

		var req = new MasterGetRequest ();
		yield return req.Call ();
		Master.Util.Loader.Load (req.GetResponse ().data);

		Master.Worlds.List.ForEach (e => {
			Debug.Log ("dump worlds");
			Debug.Log (JsonUtility.ToJson(e));

			Debug.Log ("  dump world.areas");
			Debug.Log (e.Areas_by_world_id.Count);
			e.Areas_by_world_id.ForEach (e2 => {
				Debug.Log (JsonUtility.ToJson(e2));
			});
		});

		Debug.Log ("dump world by dictionary");
		Debug.Log (JsonUtility.ToJson(Master.Worlds.Dictionary [1]));

		Master.Areas.List.ForEach (e => {
			Debug.Log ("dump areas");
			Debug.Log (JsonUtility.ToJson(e));
			Debug.Log (JsonUtility.ToJson(e.World));
		});

		Master.Units.List.ForEach (e => {
			if (e.id == 900001) {
				Debug.Log ("dump units");
				Debug.Log (JsonUtility.ToJson(e));
			}
		});
	}

	private IEnumerator APISample () {
		var signupReq = new SignupRequest ();
		yield return signupReq.Call ();
		if (signupReq.IsError ()) {
			Debug.LogWarning (signupReq.GetError ().ToString ());
		}

		var signinReq = new SigninRequest (signupReq.GetResponse ().auth_code);
		yield return signinReq.Call ();
		if (signinReq.IsError ()) {
			Debug.LogWarning (signinReq.GetError ().ToString ());
		}
		RpcHttpClient.RequestHeader.session_id = signinReq.GetResponse ().session_id;
		var userPresents = signinReq.GetResponse ().user_data.user_presents;
		foreach (var p in userPresents) {
			Debug.Log (p.flavor);
			Debug.Log (p.present_item_id);
		}

		var user = signinReq.GetResponse ().user_data.user;
		user.gold = 100000;
		var changeName = new DebugUpdateUserRequest (user);
		yield return changeName.Call ();

		var add = new DebugAddUnitsRequest (new int[]{ 900001,900002,900002,1001003,1001004 },10,1);
		yield return add.Call ();

		var add_m = new DebugAddItemsRequest (new int[]{ 10801016 }, 12);
		yield return add_m.Call ();

		var awake = new UnitAwakeRequest (add.GetResponse ().user_data.user_units [0].user_unit_id, 1, 2, 10801016);
		yield return awake.Call ();
		if (awake.IsError ()) {
			Debug.LogWarning (awake.GetError ().ToString ());
		} else {
			Debug.Log ("success!");
		}


		signinReq = new SigninRequest (signupReq.GetResponse ().auth_code);
		yield return signinReq.Call ();
		if (signinReq.IsError ()) {
			Debug.LogWarning (signinReq.GetError ().ToString ());
		}
		RpcHttpClient.RequestHeader.session_id = signinReq.GetResponse ().session_id;



		var questReq = new QuestStartRequest (90000000, 1, 0L, 0);
		yield return questReq.Call ();
		if (questReq.IsError ()) {
			Debug.LogError (questReq.GetError ().ToString ());
		}
		var enemie_retris = new bool[32];
		for (var i = 0; i < enemie_retris.Length; i++) {
			enemie_retris[i] = true;
		}
		var questEndReq = new QuestEndRequest (true, 0, 1, new bool[5], new int[5], enemie_retris);
		yield return questEndReq.Call ();
		Debug.Log (questEndReq.GetResponse ().ToJson ());
	}


	private IEnumerator DebugAPISample () {
		var request = new DebugGetUserListRequest ();
		yield return request.Call ();
		foreach (var user in request.GetResponse ().user_list) {
			Debug.Log (JsonUtility.ToJson(user));
		}
	}


	[Serializable]
	class LogData {
		public int data_int;
		public long data_long;
		public string data_string;
		public float data_float;
		public int[] data_int_array;
		public DateTime data_date;
		public LogDataChild data_nested;
	}

	[Serializable]
	class LogDataChild {
		public int data_int;
	}

	private IEnumerator LogSample () {

		var request = new DebugSaveLogRequest ();
		var d = new LogData ();
		{
			d.data_string = "some_str";
			d.data_float = 1.1f;
			d.data_nested = new LogDataChild ();
			d.data_int_array = new int[]{1,2,3};
			d.data_date = System.DateTime.Now;
		}

		Debug.Log (JsonUtility.ToJson (d));

		request.jsons = new string[]{ JsonUtility.ToJson (d) };

		yield return request.Call ();
	}

	private IEnumerator GetMaintenanceJsonSample () {

		yield return RpcHttpClient.Instance.GetMaintenanceJsonWithRetry (maintenanceSetting => {
			Debug.Log(JsonUtility.ToJson(maintenanceSetting));
		}, 0);
	}

	void Update()
	{
	}
	public void DumpError (IRequest r) {
		if (r.IsError ()) 
		{
			if (r.GetError ().ApiErrorType == Master.Entity.APIErrorType.MAINTENANCE) {
				Debug.LogWarning (r.GetType () + " メンテナンス！");
				Debug.Log (JsonUtility.ToJson (r.GetError ().MaintenanceSetting));
			} 
			else 
			{
				Debug.LogWarning (r.GetType () + " Error:" + r.GetError ().ToString ());
			}
		} 
		else 
		{
			Debug.Log (r.GetType () + " Success");
		}
	}

	public IEnumerator CreateUser () {

		var signupReq = new SignupRequest ();
		yield return signupReq.Call ();
		DumpError (signupReq);
		if (signupReq.IsError ()) {
			yield break;
		}

		var signinReq = new SigninRequest (signupReq.GetResponse ().auth_code);
		yield return signinReq.Call ();
		DumpError (signinReq);
		if (signinReq.IsError ()) {
			yield break;
		}
        Network.Config.UserIdForMaintenanceThueCheck = signinReq.GetResponse ().user_data.user.user_id;
		RpcHttpClient.RequestHeader.session_id = signinReq.GetResponse ().session_id;
		Debug.Log(Network.Config.UserIdForMaintenanceThueCheck);


	}


	public void OnclickCreateUser () {

		StartCoroutine (CreateUser());
	}

	public void OnclickCallDebugDoNothing () {
		var Return = new DebugDoNothingRequest ();
		Return.Call (request => DumpError (request));
	}
}
