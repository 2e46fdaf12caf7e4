/*
 * Boots the game and drives its shared task executor. Awake hooks the back key and initializes
 * settings. Start creates the executor, hands it to the contents manager and asset pool, points
 * the pool at Constants.assetURL with the asset version, registers background tasks and
 * asset-download handlers, and then enters the /Boot scene. Update ticks the executor each frame,
 * so tasks added to it run only while this object exists. Pausing and quitting save preferences;
 * pausing also records the time and schedules a stamina notification, and resuming cancels pending
 * notifications.
 */
using Engine.Platforms.Unity.Asset;
using Engine.Threading;
using Game.Model;
using Game.Model.Proxy;
using Game.Studio;
using Game.Scene;
using Game.Utility;
using Engine.Platforms.Unity.Debugger;
using com.adjust.sdk;
using System.Collections;
using System.Collections.Generic;
using Engine.Platforms.Unity;
using Engine.Common;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using System;
using Game.PhotonWrapper;
using Engine.Platforms.Unity.CRI;
using Engine.Platforms.Unity.NotificationService;
using Test.DebugConfig;
using SceneTree;
using UnityEngine;

namespace Game
{
	public class GameMain : SingletonBehaviour<GameMain>
	{
		[UnityEngine.SerializeField]
		private PhotonObserver _photonObserver;

		public PhotonObserver photonObserver 
		{
			get { return _photonObserver; }
		}

		[UnityEngine.SerializeField]
		private RpcFunctionRecieverProxy _rpcFunctionReciever;

		public RpcFunctionRecieverProxy rpcFunctionReciever 
		{
			get { return _rpcFunctionReciever; }
		}

		/// <summary>
		/// ポーズ停止した時間
		/// </summary>
		private long _pausedTime = DateUtility.NowUtcUnixTime();
		
		/// <summary>
		/// ポーズ停止した時間
		/// </summary>
		public long pausedTime
		{
			// Set when the object is created and updated on each pause.
			get{ return _pausedTime; }
		}

		/// <summary>
		/// Stays null until Start, which is why Update checks it.
		/// </summary>
		TaskExecutor _tasks;

		void Awake()
		{
			SingletonBehaviour<KeyDetector>.instance.onBack += OnBackKey; 
			ApplicationSettings.Initialize();
		}

		void Start()
	    {
			// Hard-coded 60, the same value as Constants.targetFrameRate.
			Application.targetFrameRate = 60;

			SingletonBehaviour<DebugInstance>.instance.Initialize();
			SingletonBehaviour<DebugInstance>.instance.StartGroup("SYSTEM");
			SingletonBehaviour<DebugInstance>.instance.EndGroup();

			_tasks = new TaskExecutor();

	        Singleton<ContentsManager>.instance.Initialize(_tasks);
	        Singleton<AssetPool>.instance.RegistExecutor(_tasks);
	        // The URL and version are set before the jump to /Boot at the end of Start, so the
	        // boot scene's loads already use them.
	        Singleton<AssetPool>.instance.SetBundleUrl(Constants.assetURL);
			Singleton<AssetPool>.instance.SetVersionKey(Constants.assetVersion);

			UnityEngine.Debug.Log("Constants.assetURL:" + Constants.assetURL);

			//パーティメンバーに割り当てる為のボーンのベース情報をロードしておく.
			Actor.LoadShadow();

			Prefs.Load();

			// Each registered task is stepped by _tasks.Execute in Update, once per frame.
			_tasks.AddTask(Singleton<HomeBackground>.instance);
			_tasks.AddTask(new Task(Singleton<ImageEffectGlow>.instance.Update));

			SingletonBehaviour<Adjust>.instance.appToken = Constants.adjustAppToken;

			AssetInstaller.instance = Singleton<RemoteAssetInstaller>.instance;

			// The CRI loader's stash push and pop are paired around every download.
			Singleton<RemoteAssetInstaller>.instance.onBeforeDownload += Singleton<CriLoader>.instance.StashPush;
			Singleton<RemoteAssetInstaller>.instance.onAfterDownload += Singleton<CriLoader>.instance.StashPop;
			Singleton<RemoteAssetInstaller>.instance.onDownloadException += OnAssetDownloadException;
			// On a download error, scene processing is stopped, UI cameras are forced on, dialogs
			// and overlays are cleared, and an error notice is shown whose button returns to the
			// title.
			Singleton<RemoteAssetInstaller>.instance.onError += () =>
			{
				SingletonBehaviour<SceneProcessor>.instance.Kill();

				UICameraSet.ForceEnable();
				SingletonBehaviour<DialogStack>.instance.Wipe();
				SingletonBehaviour<FgView>.instance.Hide();
				SingletonBehaviour<DownloadView>.instance.Hide();
				ScreenLock.Hide();

				SingletonBehaviour<DialogStack>.instance.PushGenericNotify("エラー","データダウンロードエラーが発生しました。タイトルに戻ります。", (DialogResult obj)=>
				{
					SingletonBehaviour<DialogStack>.instance.Pop();

				    SingletonBehaviour<SceneProcessor>.instance.Goto("/BackToTitle");

	    			return ;
				});
			    return ;
			};
	        // Called last, so every service and handler above is ready before the first scene
	        // starts.
	        SingletonBehaviour<SceneProcessor>.instance.Goto( "/Boot" );
		}

		/// <summary>
		/// Yields every frame until the notice is dismissed, so whatever runs this enumerator stays
		/// blocked until the user taps.
		/// </summary>
		private IEnumerator OnAssetDownloadException(Exception e)
		{
			UICameraSet.ForceEnable();
			SingletonBehaviour<FgView>.instance.Hide();
			SingletonBehaviour<DownloadView>.instance.Hide();
			ScreenLock.Hide();
			
			// Existing dialogs are cleared before the error notice is pushed, so it is the only
			// dialog on the stack.
			SingletonBehaviour<DialogStack>.instance.Wipe();
			
			bool tapped = false;
			DialogStack.nextDepthOffset = 2000;
			SingletonBehaviour<DialogStack>.instance.PushGenericNotify("エラー",e.Message, (DialogResult obj)=>
			{
				SingletonBehaviour<DialogStack>.instance.Pop();
				tapped = true;
				return ;
			});
			
			while( tapped == false )
			{
				yield return null;
			}
		}

		private IEnumerator Test()
		{
			ThreadPool.CreateInstance();

			string url = "file:///Users/sampleuser/lunanova/AssetBundles/osx/c001a_001";
			string version = "?version=" + 1;
			WWW www = WWW.LoadFromCacheOrDownload ( url + version, 0 );
			yield return www;

			// アセットバンドルのロードは重いのでジョブキューに積む
			ThreadPool.EnqueueJob(  ( object args ) => 
			{
				WWW request = (WWW)args;
				AssetBundleRequest bundle = request.assetBundle.LoadAllAssetsAsync();
				while( bundle.isDone == false )
				{
					UnityEngine.Debug.Log( bundle.progress );
				}
			}, www );

			while( true )
			{
				if ( ThreadPool.IsAllJobDone == true ) break;
				yield return null;
			}
		}

		void Update()
	    {
			// Guards frames that run before Start has created the executor.
			if(_tasks != null)
			{
				_tasks.Execute();
			}

			if(Input.GetKeyDown(KeyCode.A))
			{
			}
		}

		void OnDestroy()
		{
			// Releases loaded contents before disposing the managers that hold them.
			Singleton<ContentsManager>.instance.ReleaseAll();
			Singleton<ContentsManager>.instance.Dispose();
	        Singleton<AssetPool>.instance.Dispose();
		}

		void OnApplicationQuit()
		{
			Prefs.Save();
		}

		void OnApplicationPause(bool pauseStatus)
		{
			// Preferences are saved and the pause time is recorded before the notification is
			// scheduled.
			if ( pauseStatus == true )
			{
				Prefs.Save();

				_pausedTime = DateUtility.NowUtcUnixTime();

				RegisterStaminaNotification();
			}
			else
			{
				// 通知の全取り消し
				NotificationService.CancelAllLocalNotifications();
			}

			// Forwarded on both pause and resume.
			SingletonBehaviour<SceneProcessor>.instance.Pause( pauseStatus );
		}
		
		void OnBackKey()
		{
			UnityEngine.Debug.Log("OnBackKey");
			
			// Back is ignored during scene transitions, while UI cameras are disabled, and until
			// the tap tutorial has finished. Otherwise the top dialog handles it, and with no
			// dialog open the scene goes back.
			if( SingletonBehaviour<SceneProcessor>.instance.isProcessing == true ) { return; }
			
			if( UICameraSet.isEnable == false ) { return; }
			
			if( SingletonBehaviour<Game.Scene.Tutorial.TapTutorialView>.instance.isFinished == false ) { return; }
			
			if( null != SingletonBehaviour<DialogStack>.instance.Peek() )
			{
				var dialog = SingletonBehaviour<DialogStack>.instance.Peek();
				dialog.OnBack();
				return;
			}
				
			SingletonBehaviour<SceneProcessor>.instance.Back();
			
		}


		/// <summary>
		/// スタミナ回復通知を登録
		/// </summary>
		private void RegisterStaminaNotification()
		{
			UnityEngine.Debug.Log("RegisterStaminaNotification");
			
			// 通知の無効 または 端末で通知が全部オフならば登録しない
			if ( !Singleton<UserDataProxy>.instance.pushNotifyStaminaEnabled || !NotificationService.NotificationEnabled() ) return ;

			int currentStamina = Singleton<UserDataProxy>.instance.userProxy.currentStamina;
			int staminaMax = Singleton<UserDataProxy>.instance.user.stamina_max;
			// Seconds from now until the stamina recovery time. For example, a recovery time 600 s
			// away schedules the notice 600 s ahead.
			uint nextRecoveryTime = Singleton<UserDataProxy>.instance.user.stamina_recover_time - DateUtility.NowUtcUnixTime();

			// 現在時刻から多段表示の指定時刻を引いたものを登録する。
			if ( nextRecoveryTime > 0 && staminaMax > currentStamina )
			{
				UnityEngine.Debug.Log("RegisterLocalNotification : " + nextRecoveryTime + "秒 " + currentStamina + "/" + staminaMax );
				// Scheduled only while stamina is below its maximum.
				NotificationService.RegisterLocalNotification( (int)nextRecoveryTime, "行動力が全回復しました", string.Empty );
			}
		}

		[RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.BeforeSceneLoad )]
		static void Init()
		{
			// Runs before the first scene loads and turns off Unity's logger, so the Debug.Log
			// calls in this class produce no output while it stays off.
			UnityEngine.Debug.unityLogger.logEnabled = false;
		}
	}
}
