/*
 * Runs the startup sequence that brings assets up to date and then sends the player to the title,
 * tutorial or home scene. OnArrive only starts Process. Process fetches the manifest location,
 * initializes the installer, picks the dummy asset list, checks disk space and asks for consent,
 * downloads, loads persistent assets, then chooses the next scene from the tutorial flags. An
 * installer error at either check hands control to AssetInstaller.OnError, and Process changes no
 * scene after that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.CRI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.MasterLegacy;
using Game.Model.Proxy;
using Game.Network;
using Game.Scene.Home;
using Game.Scene.Tutorial;
using Game.Studio;
using Game.Studio.Voice;
using Game.Utility;
using Master;
using Master.Entity;
using Network.Api;
using SceneTree;
using Test;
using UnityEngine;

namespace Game.Scene
{
	public class InitialLoadScene : SceneObject
	{
		/// <summary>
		/// When set, Process runs the game unlock task before it reads the tutorial flags that pick
		/// the next scene.
		/// </summary>
		public static bool tutorialSkip;

		[SerializeField]
		private GameObject _check;
		[SerializeField]
		private UILabel _stage;
		[SerializeField]
		private UILabel _label;

		private bool _updateAgree;

		public override IEnumerator OnArrive(SceneRequest scene_request)
		{
			// Process runs as a separate coroutine, so arrival finishes at once while loading goes
			// on.
			StartCoroutine(Process(scene_request));
			yield break;
		}

		public override void OnBack()
		{
		}

		/// <summary>
		/// Cycles the label through empty, one, two and three dots, half a second each, so one loop
		/// takes two seconds; it runs until Process calls StopCoroutine.
		/// </summary>
		private IEnumerator LoadingAnim()
		{
			while (true)
			{
				_label.text = string.Empty;
				yield return new WaitForSeconds(0.5f);
				_label.text = ".";
				yield return new WaitForSeconds(0.5f);
				_label.text = "..";
				yield return new WaitForSeconds(0.5f);
				_label.text = "...";
				yield return new WaitForSeconds(0.5f);
			}
		}

		/// <summary>
		/// On success it stores the manifest URL in Constants.assetPath, saves the version to prefs
		/// and then calls onfinish; on an error response nothing changes and onfinish is not
		/// called.
		/// </summary>
		private IEnumerator CheckAssetVersion(Action onfinish = null)
		{
			var request = new AssetsUrlGetRequest();
			yield return Singleton<RequestProcessor>.instance.Request(request, delegate
			{
				if (!request.IsError())
				{
					Debug.Log("manifest_url:" + request.GetResponse().manifest_url);
					Debug.Log("version:" + request.GetResponse().version);
					Constants.assetPath = request.GetResponse().manifest_url;
					Prefs.Set("asset_version", request.GetResponse().version);
					Prefs.Save();
					if (onfinish != null)
					{
						onfinish();
					}
				}
			},false);
			yield break;
		}

		private IEnumerator Process(SceneRequest scene_request)
		{
			if (!HomeBackground.isShip)
			{
				SingletonBehaviour<ScreenFade>.instance.Fade(true, Constants.screenTransitDuration,  null, 5100);
				SingletonBehaviour<BgView>.instance.Show("bgTest");
			}
			LuaCutsceneAssetDescripter.ClearCache();
			LuaRawDescripter.ClearCache();
			EffectUnitAssetDescripter.ClearCache();
			UnitAssetDescripter.ClearCache();
			_check.SetActive(true);
			_stage.text = "更新ファイルを確認中";
			IEnumerator loadingAnim = LoadingAnim();
			StartCoroutine(loadingAnim);
			yield return CheckAssetVersion(null);
			Debug.Log(Constants.assetBundlePath);
			yield return AssetInstaller.instance.Initialize(Constants.assetBundlePath + Constants.platform + ".json");
			if (AssetInstaller.instance.error)
			{
				AssetInstaller.instance.OnError();
			}
			else
			{
				StopCoroutine(loadingAnim);
				_check.SetActive(false);
				// In dummy-asset builds before the tutorial ends, the built-in asset list from
				// Resources goes to the remote installer; in every other case an empty list is
				// passed.
				if (Constants.isDummyAssets && !Singleton<UserDataProxy>.instance.userUnlock.tutorialEnd)
				{
					string text = Resources.Load<TextAsset>("builtinAssetList").text;
					Debug.Log("dummy_list src -> " + text);
					Singleton<RemoteAssetInstaller>.instance.SetDummyAsset(text);
				}
				else
				{
					Debug.Log("through dummy_list");
					Singleton<RemoteAssetInstaller>.instance.SetDummyAsset(string.Empty);
				}
				List<string> nameList = AssetCategories.GetByTiming(AssetCategory.Timing.Prefetch).ConvertAll((AssetCategory input) => input.asset_name);
				AssetInstaller.instance.Prepare(nameList);
				// The disk check and the consent dialog are skipped in the dummy-asset,
				// pre-tutorial case and whenever nothing needs installing.
				if (!Constants.isDummyAssets || Singleton<UserDataProxy>.instance.userUnlock.tutorialEnd)
				{
					if (0L < AssetInstaller.instance.needInstallBytes)
					{
						// Bytes are rounded up to whole megabytes, so 1,572,864 bytes (1.5 MB)
						// needs 2 MB free; with less space the notice sends the player back to the
						// title.
						int mb = Mathf.CeilToInt(AssetInstaller.instance.needInstallBytes / 1024f / 1024f);
						if (DiskUtility.GetAvailableSpaceMByte() < mb)
						{
							SingletonBehaviour<DialogStack>.instance.PushGenericNotify(string.Empty, "容量が不足しているため、データのダウンロードができません。\n空き容量を作って、データのダウンロードをお願いします。\n必要容量：" + mb + "MB", delegate
							{
								SingletonBehaviour<DialogStack>.instance.Wipe();
								SingletonBehaviour<SceneProcessor>.instance.Goto("/Title");
							});
							yield break;
						}
						yield return UpdateConfirm();
						if (!_updateAgree)
						{
							SingletonBehaviour<SceneProcessor>.instance.Goto("/Title");
							yield break;
						}
					}
				}
				if (tutorialSkip)
				{
					yield return Singleton<SyokikaManager>.instance.GameUnlockTask(true, delegate()
					{
					});
				}
				// A player who has neither begun nor ended the tutorial goes straight to it,
				// before any download or persistent load in this method.
				if (!Singleton<UserDataProxy>.instance.userUnlock.tutorialBegin && !Singleton<UserDataProxy>.instance.userUnlock.tutorialEnd)
				{
					Singleton<HomeBackground>.instance.Destroy();
					SingletonBehaviour<SceneProcessor>.instance.Goto("/Tutorial");
				}
				else
				{
					// -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen on during the
					// download; the -2 below restores the system setting.
					Screen.sleepTimeout = -1;
					if (0L < AssetInstaller.instance.needInstallBytes)
					{
						LoadingSlideshowView loadingSlideshowView = LoadingSlideshowView.Create();
						loadingSlideshowView.transform.ResetTo(this);
						StartCoroutine(AssetInstaller.instance.Download(Constants.assetBundlePath + Constants.platform));
						// The download runs as its own coroutine while this loop polls it each
						// frame; progress is shown only once it is above zero.
						while (!AssetInstaller.instance.completed)
						{
							if (0f < AssetInstaller.instance.progress)
							{
								SingletonBehaviour<DownloadView>.instance.Show(AssetInstaller.instance.progress);
							}
							yield return null;
						}
						loadingSlideshowView.Dispose();
						SingletonBehaviour<DownloadView>.instance.Hide();
					}
					Screen.sleepTimeout = -2;
					if (AssetInstaller.instance.error)
					{
						AssetInstaller.instance.OnError();
					}
					else
					{
						yield return LoadPersistentAsset();
						// After the persistent load the content manager is protected, released and
						// disposed, in this order, before any actor or home background is built.
						Singleton<ContentsManager>.instance.BeginProtect();
						Singleton<ContentsManager>.instance.ReleaseAll();
						Singleton<ContentsManager>.instance.Dispose();
						// A player whose TutorialEnd lock is still locked goes back to the
						// tutorial; if the tutorial was begun, the current deck's actor models are
						// built first.
						if (!Singleton<UserDataProxy>.instance.GetGameUnlocked(LockType.TutorialEnd))
						{
							if (Singleton<UserDataProxy>.instance.userUnlock.tutorialBegin)
							{
								yield return ProtectCurrentDeckActorModels();
							}
							SingletonBehaviour<SceneProcessor>.instance.Goto("/Tutorial");
						}
						else
						{
							if (!HomeBackground.isShip)
							{
								yield return SingletonBehaviour<ScreenFade>.instance.StartFade(false, Constants.screenTransitDuration, null, 5100);
							}
							SingletonBehaviour<BgView>.instance.HideAll();
							yield return HomeService.PurchaseInitialize();
							yield return Singleton<HomeBackground>.instance.Load(Singleton<UserDataProxy>.instance.currentDeck);
							Singleton<ContentsManager>.instance.BeginProtect();
							if (HomeBackground.isShip)
							{
								yield return Singleton<HomeBackground>.instance.LoadActor(Singleton<UserDataProxy>.instance.currentDeck);
								yield return Singleton<HomeBackground>.instance.Transit(HomeBackground.TransitType.TitleToHome, false, true, null);
							}
							else
							{
								SingletonBehaviour<ScreenFade>.instance.Fade(true, Constants.screenTransitDuration, null, 5100);
							}
							SingletonBehaviour<SceneProcessor>.instance.Goto("/Home");
						}
					}
				}
			}
		}

		/// <summary>
		/// Registers installed CRI files, waits for the shader bundle, loads master data and then a
		/// fixed set of asset groups while reporting progress to DownloadView. In the dummy-asset,
		/// pre-tutorial case the CRI files come from the ab folder under streaming assets instead
		/// of the install path.
		/// </summary>
		public static IEnumerator LoadPersistentAsset()
		{
			ScreenLock.ShowLoading();
			Singleton<AssetPool>.instance.SetLocalBundleList(AssetInstaller.instance.assetBundleDict);
			if (Constants.isDummyAssets && !Singleton<UserDataProxy>.instance.userUnlock.tutorialEnd)
			{
				yield return Singleton<CriLoader>.instance.RegistInstalledRemoteFiles(Path.Combine(CriWare.streamingAssetsPath, "ab"), AssetInstaller.instance.criList);
			}
			else
			{
				yield return Singleton<CriLoader>.instance.RegistInstalledRemoteFiles(AssetInstaller.instance.installTargetPath, AssetInstaller.instance.criList);
			}
			bool loaded = false;
			IAssetLoadState load_state_shader = Singleton<AssetPool>.instance.LoadPermanent("shader", delegate(IAsset obj)
			{
				loaded = true;
			});
			// The shader load is awaited by polling its progress until it reaches 1, before
			// masters and other assets are requested.
			while (load_state_shader.progress < 1f)
			{
				yield return null;
			}
			yield return Singleton<MasterHolder>.instance.LoadMasters();
			AssetRequester assetRequester = new AssetRequester();
			assetRequester.Add("ai_behaviour");
			assetRequester.Add("battle");
			assetRequester.Add("common");
			assetRequester.Add("skill_command");
			assetRequester.Add("skill_condition");
			assetRequester.Add("state");
			assetRequester.Add("think");
			assetRequester.Add("cutscene");
			assetRequester.Add("chara_icon");
			assetRequester.Add("common_icon");
			assetRequester.Add("equipment_icon");
			assetRequester.Add("item_icon");
			assetRequester.Add("areas_flag");
			assetRequester.Add("effect_unit");
			assetRequester.Add("voice_manifest");
			assetRequester.OnProgress += SingletonBehaviour<DownloadView>.instance.Show;
			yield return assetRequester.Request();
			// A voice_manifest entry that is null or not a VoiceManifest is replaced with a new,
			// initialized empty manifest; if the key is missing the holder is left as it was.
			if (assetRequester.assets.ContainsKey("voice_manifest"))
			{
				VoiceManifest voiceManifest = assetRequester.assets["voice_manifest"].asset as VoiceManifest;
				if (null == voiceManifest)
				{
					Debug.LogWarning("null voice_manifest");
					VoiceManifest voiceManifest2 = ScriptableObject.CreateInstance<VoiceManifest>();
					voiceManifest2.Init();
					VoiceManifestHolder.Set(voiceManifest2);
				}
				else
				{
					VoiceManifestHolder.Set(voiceManifest);
				}
			}
			SingletonBehaviour<DownloadView>.instance.Hide();
			ScreenLock.Hide();
			yield break;
		}

		/// <summary>
		/// Builds an actor for each non-null character in the current deck one at a time, hides
		/// each one that comes back, and calls BeginProtect only after the last build.
		/// </summary>
		public static IEnumerator ProtectCurrentDeckActorModels()
		{
			UserDeckProxy deck = Singleton<UserDataProxy>.instance.currentDeck;
			foreach (UserCharacterProxy userCharacterProxy in deck.characterList)
			{
				if (userCharacterProxy == null)
				{
					continue;
				}
				yield return Singleton<ContentsManager>.instance.BuildActorSafe(userCharacterProxy.modelName, delegate(Actor obj)
				{
					if (obj != null) obj.Hide();
				});
			}
			Singleton<ContentsManager>.instance.BeginProtect();
			yield break;
		}

		/// <summary>
		/// Shows the download size and waits frame by frame for the answer; _updateAgree becomes
		/// true only on a yes and is never reset here.
		/// </summary>
		private IEnumerator UpdateConfirm()
		{
			bool tapped = false;
			DownloadCheckDialogView d = DownloadCheckDialogView.Create();
			string size = string.Empty;
			// Above 1 MiB the size rounds up to megabytes (1,572,864 gives 2 MBytes) and above 1
			// KiB to kilobytes (1,536 gives 2 KBytes). Exactly 1,048,576 bytes shows as 1024
			// KBytes, and zero leaves the text empty.
			if (1024L * 1024 < AssetInstaller.instance.needInstallBytes)
			{
				size = Mathf.CeilToInt(AssetInstaller.instance.needInstallBytes / 1024f / 1024f) + " MBytes";
			}
			else if (1024L < AssetInstaller.instance.needInstallBytes)
			{
				size = Mathf.CeilToInt(AssetInstaller.instance.needInstallBytes / 1024f) + " KBytes";
			}
			else if (0L < AssetInstaller.instance.needInstallBytes)
			{
				size = AssetInstaller.instance.needInstallBytes + " Bytes";
			}
			d.Initialize(size);
			DialogStack.nextFadeDisable = true;
			SingletonBehaviour<DialogStack>.instance.PushInstance(d, delegate(DialogResult obj)
			{
				SingletonBehaviour<DialogStack>.instance.Pop(1);
				tapped = true;
				ConfirmDialogResult confirmDialogResult = (ConfirmDialogResult)obj;
				if (confirmDialogResult.isYes)
				{
					_updateAgree = true;
				}
			});
			while (!tapped)
			{
				yield return null;
			}
			yield break;
		}
	}
}
