/*
 * Lists the draw courses the player can use and starts a draw. OnArrive refreshes the player's
 * gacha data from the server. It then downloads and loads the banner for each course with a
 * nonzero banner_id, and only after that initializes and shows the course view. Choosing a course
 * opens a confirmation dialog. Yes sends the draw request and moves to GachaPerformance, or
 * straight to GachaResult when the static performanceSkip is set. OnUnload hides the background
 * and unloads banners for every available spec.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

using Network.Api;
using Engine.Common;
using Engine.Sound;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Game.Network;
using Game.Scene.Gacha;
using Game.Scene.UI;
using Game.Model.Proxy;
using Game.Utility;
using Engine.Platforms.Unity.NGUI.Dialog;

namespace Game.Scene
{
	/// <summary>
	/// ガチャ画面シーン
	/// </summary>
	public class GachaScene : SceneTree.SceneObject
	{
		/////////////////////////////////////////////////////////////////////
		// Field
		public static bool performanceSkip = false;
		/////////////////////////////////////////////////////////////////////
		// Serialized Field

		[SerializeField]
		private GachaContentsView _gachaView;

		public GachaScene()
		{
		}

		/////////////////////////////////////////////////////////////////////
		// Method

		/// <summary>for override</summary>
		public override System.Collections.IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
		{
			// The course view prepares its entry transition before the base preparation runs.
			_gachaView.PrepareTransition();
			return base.OnPrepare(scene_request);
		}

		/// <summary>for override</summary>
		public override System.Collections.IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
		{
			// The background fades in over the shared view transition duration.
			SingletonBehaviour<BgView>.instance.Show("bgGuild", Constants.viewTransitDuration);
			
			Singleton<SoundPlayer>.instance.PlayBgm(
				"bgm",
				"bgm_ui01_gacha01",
				1.0f, 
				0.0f
			);
			// Loading waits on nothing. Banner loading happens later in OnArrive, after fresh data
			// arrives.
			yield break;
		}

		/// <summary>for override</summary>
		public override System.Collections.IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
		{
			SceneTitleView.Show("ガチャ");
			SceneBackButtonView.Hide();
			SingletonBehaviour<HeaderView>.instance.SetActive(true);
			SingletonBehaviour<FooterView>.instance.SetActive(true);

			// Requests only the UserGacha data and waits for it. The success callback is empty
			// because the data is read afterwards from UserDataProxy.
			var req = new UserDataGetRequest(new UserDataType[]{UserDataType.UserGacha});
			yield return Singleton<RequestProcessor>.instance.Request(req, () => {}, false);

			var banner_list = new List<string>();
			foreach(var ugc in Singleton<UserDataProxy>.instance.userGachas)
			{
				// Skips gacha entries with no matching spec or with banner_id 0. For example,
				// banner_id 12 adds "gacha_12".
				var course = Master.GachaSpecs.GetById(ugc.gacha_spec_id);
				if(course == null)
				{
					continue;
				}

				if(course.banner_id == 0)
				{
					continue;
				}

				banner_list.Add(string.Format("gacha_{0}", course.banner_id));
			}

			// Banner downloads must succeed. On error, the installer handles it and the view is
			// never initialized.
			yield return DownloadView.Download(banner_list);

			if (AssetInstaller.instance.error)
			{
				AssetInstaller.instance.OnError();
				yield break;
			}


			// Loads banners one at a time. Each loop yields one frame at a time until that
			// banner's callback sets load, and only then moves to the next banner.
			foreach(var banner in banner_list)
			{
				bool load = false;

				Singleton<AssetPool>.instance.Load(banner, (IAsset obj) =>
				{
					load = true;
				});

				while(load == false)
				{
					yield return null;
				}
			}

			// The view gets the selection callback first, then builds its list, and the scene
			// waits for its show transition.
			_gachaView.Initialize(OnSelectGachaCourse);
			_gachaView.UpdateList();
			yield return _gachaView.ShowTransition();
		}

		/// <summary>for override</summary>
		public override System.Collections.IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
		{
			// Leaving waits for the course view's hide transition.
			yield return _gachaView.HideTransition();
		}

		/// <summary>for override</summary>
		public override System.Collections.IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
		{
			// The background fades out over the same duration used to show it in OnLoad.
			SingletonBehaviour<BgView>.instance.Hide(Constants.viewTransitDuration);

			// unload ガチャバナーイメージ
			var list = Master.GachaSpecs.AvaiableList;
			// Asset names use the same "gacha_{id}" format as in OnArrive, but they come from the
			// master list of available specs, not from the loaded banner list.
			foreach (Master.Entity.GachaSpec course in list)
			{
				Singleton<AssetPool>.instance.Unload(string.Format("gacha_{0}", course.banner_id));
			}

			return base.OnUnload(scene_request);
		}

		/// <summary>for override</summary>
		public override System.Collections.IEnumerator OnAbort(Exception e)
		{
			return base.OnAbort(e);
		}

		/// <summary>for override</summary>
		public override void OnBack()
		{
			// Back always goes to the absolute /Home path.
			SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Home");
		}

		/// <summary>
		/// Picks the confirmation dialog by cost. costPayedHc is checked before costsHc. The
		/// costPayedHc branch and the default branch use GachaCheck1, and the costsHc branch uses
		/// GachaCheck2. In every branch, closing pops the dialog and only a Yes answer starts the
		/// draw.
		/// </summary>
		private void OnSelectGachaCourse(GachaCourseProxy proxy)
		{
			Debug.Log(proxy);

			if(proxy.costPayedHc)
			{
				var view = GachaCheck1DialogView.Create();
				view.Initialize(proxy);
				SingletonBehaviour<DialogStack>.instance.PushInstance(
					view, 
					(DialogResult obj) =>
					{
						SingletonBehaviour<DialogStack>.instance.Pop(1);
						// The dialog result is cast to ConfirmDialogResult to read the Yes or No
						// answer.
						if((obj as ConfirmDialogResult).isYes )
						{
							StartCoroutine(GachaIsFedUp(proxy));
						}
					});
			}
			else if (proxy.costsHc)
			{
				var view = GachaCheck2DialogView.Create();
				view.Initialize(proxy);
				SingletonBehaviour<DialogStack>.instance.PushInstance(
					view, 
					(DialogResult obj) =>
					{
						SingletonBehaviour<DialogStack>.instance.Pop(1);
						if((obj as ConfirmDialogResult).isYes )
						{
							StartCoroutine(GachaIsFedUp(proxy));
						}
					});
			}
			else
			{
				// 通常ガチャ
				var view = GachaCheck1DialogView.Create();
				view.Initialize(proxy);
				SingletonBehaviour<DialogStack>.instance.PushInstance(
					view, 
					(DialogResult obj) =>
					{
						SingletonBehaviour<DialogStack>.instance.Pop(1);
						if((obj as ConfirmDialogResult).isYes )
						{
							StartCoroutine(GachaIsFedUp(proxy));
						}
					});
			}
		}

		/// <summary>
		/// Sends a draw request for the course's model id with a second argument of 0, and waits
		/// for the request. In the success callback, it reports the draw to AdjustWrapper with the
		/// course id and navigates with the result as argument 0.
		/// </summary>
		private IEnumerator GachaIsFedUp(GachaCourseProxy course)
		{
			// ガチャを引く
			var request = new GachaDrawRequest(course.model.id, 0);
			yield return Singleton<RequestProcessor>.instance.Request(request, (CharacterConvertProxy result) => {

				Debug.Log(result.ToString());

				Singleton<Utility.AdjustWrapper>.instance.OnDrawRootBox(course.model.id);
				// performanceSkip is static, so one setting covers every GachaScene. At its
				// default of false, the animation scene is shown.
				if(performanceSkip)
				{
					SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("GachaResult", result);					
				}
				else
				{
					SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto(
						"GachaPerformance",
						result
					);
				}
			}, false);
		}
	}
}
