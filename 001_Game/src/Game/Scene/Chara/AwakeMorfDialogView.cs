using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;

using Master;
using Master.Entity;
using Game.Model.Proxy;
using Game.Studio;
using Game.Studio.Voice;

namespace Game.Scene.Chara
{
	using Game.Scene.UI;

	public class AwakeMorfDialogView : CommonNotifyDialogView
	{
		[Header("Header")]
		[SerializeField]
		private UILabel _characterName;
		[SerializeField]
		private UIWidget _rarityIconAnchor;
		[SerializeField]
		private UIWidget _roleIcon;

		[Header("Actor")]
		[SerializeField]
		private Transform _actorAnchor;

		[SerializeField]
		private AwakeResultView _result;

		/// <summary>
		/// Drives the actors added to it; Update runs it every frame once PrepareAsset has created
		/// it.
		/// </summary>
		private TaskExecutor _te;

		private UserCharacterProxy _beforeModel;
		private UserCharacterProxy _afterModel;
		private RarityIconView _rarityIconView;
		private RoleIconView _roleIconView;
		private Actor _beforeActor;
		private Actor _afterActor;
		private VoicePlayer _voicePlayer;
		private GameObject _kakusei1;
		private GameObject _kakusei2;
		private GameObject _kakusei3;
		
		public static AwakeMorfDialogView Create()
		{
			var src = Resources.Load<AwakeMorfDialogView>("Scene/Character/AwakeMorfDialog");
			var obj = Instantiate(src);

			return obj;
		}

		public IEnumerator PrepareAsset(UserCharacterProxy before, UserCharacterProxy after)
		{
			// Submitting stays disabled until Transit has shown the result list.
			submitEnable = false;

			UICameraSet.EnableUI(false);

			_te = new TaskExecutor();
			_beforeModel = before;
			_afterModel = after;

			List<string> asset_names = new List<string>();
			
			// Only the after-model's referenced assets are collected for download.
			UnitAssetDescripter descripter = new UnitAssetDescripter(after.master);
			asset_names.AddRange(descripter.ReferencedAssetNameList());

			yield return DownloadView.Download(asset_names);

			if(AssetInstaller.instance.error == true)
			{
				AssetInstaller.instance.OnError();	// DownloadErrorView!!
				yield break;
			}

			// Each build callback sets its flag first, even when the dialog is gone or no actor
			// came back, so the wait loop below always gets to finish once both callbacks have
			// run.
			bool beforeDone = false;
			bool afterDone = false;

			Singleton<ContentsManager>.instance.BuildActor(before.master.model_name, (obj) =>{
				beforeDone = true;
				// The dialog can be destroyed before the actor finishes building; Unity's null
				// check on the component then catches the destroyed dialog, and the actor is
				// released instead of being used.
				if (this == null)
				{
					Singleton<ContentsManager>.instance.Release(obj);
					return;
				}

				// A null actor leaves _beforeActor unset.
				if(null==obj) {return;}

				_beforeActor = obj;
				_beforeActor.gameObject.SetActive(true);
				_beforeActor.transform.ResetTo(_actorAnchor);
				_beforeActor.Motion(ActorMotion.IDLE, true);
				// The before actor is shown now and the after actor hidden; Transit swaps them.
				_beforeActor.Show();
				_beforeActor.Shadow(false, 0f);
				_te.AddTask(_beforeActor);

				// Every child gets the dialog's layer so the dialog's camera renders the actor.
				foreach(var transform in _beforeActor.gameObject.GetComponentsInChildren<Transform>())
				{
					transform.gameObject.layer = gameObject.layer;
				}
			});

			Singleton<ContentsManager>.instance.BuildActor(after.master.model_name, (obj) =>{
				afterDone = true;
				if (this == null)
				{
					Singleton<ContentsManager>.instance.Release(obj);
					return;
				}

				if(null==obj) {return;}
				
				_afterActor = obj;
				_afterActor.gameObject.SetActive(true);
				_afterActor.transform.ResetTo(_actorAnchor);
				_afterActor.Motion(ActorMotion.IDLE, true);
				_afterActor.Hide();
				_afterActor.Shadow(false, 0f);
				_te.AddTask(_afterActor);

				foreach(var transform in _afterActor.gameObject.GetComponentsInChildren<Transform>())
				{
					transform.gameObject.layer = gameObject.layer;
				}
			});
			
			// Voice
			_voicePlayer = new VoicePlayer(_afterModel.master.voice_name);
			yield return _voicePlayer.Load();
			
			// The voice load and both actor builds overlap; this waits for whichever build
			// finishes last.
			while (!beforeDone || !afterDone)
			{
				yield return null;
			}

			UICameraSet.EnableUI(true);
		}

		public void Initialize()
		{
			// The three effects are parented under the same anchor as the actors, with their own
			// scale and offset.
			_kakusei1 = Instantiate(Resources.Load<GameObject>("ui_eff_kakusei1"));
			_kakusei1.transform.ResetTo(_actorAnchor);
			_kakusei1.transform.localScale = Vector3.one * 0.7f;
			_kakusei1.transform.localPosition = Vector3.up * 0.5f;

			_kakusei2 = Instantiate(Resources.Load<GameObject>("ui_eff_kakusei2"));
			_kakusei2.transform.ResetTo(_actorAnchor);

			_kakusei3 = Instantiate(Resources.Load<GameObject>("ui_eff_kakusei3"));
			_kakusei3.transform.ResetTo(_actorAnchor);
			_kakusei3.transform.localPosition = Vector3.forward;
			_kakusei3.transform.localScale = Vector3.one * 0.7f;

			// This also catches the actors' renderers already parented under the anchor, so
			// Initialize has to run after PrepareAsset.
			foreach (var transfom in _actorAnchor.transform.GetComponentsInChildren<Renderer>())
			{
				transfom.gameObject.layer = 28;
			}

			// The header starts with the before-model; Transit switches it to the after-model.
			_characterName.text = _beforeModel.master.name;

			_rarityIconView = RarityIconView.Create(_beforeModel.master, _rarityIconAnchor.transform, _rarityIconAnchor.depth);

			_roleIconView = RoleIconView.Create(_beforeModel.master, _roleIcon.transform, _roleIcon.depth, 3.0f);
		}

		private IEnumerator Transit()
		{
			yield return new WaitForSeconds(2.0f);

			// The actor is taken out of the executor before being released, so Update no longer
			// drives it.
			_te.RemoveTask(_beforeActor);
			_beforeActor.Hide();
			_beforeActor.transform.parent = null;
			Singleton<ContentsManager>.instance.Release(_beforeActor);

			// The released actor's children are set back to layer 0 so they stop matching the
			// dialog's layer.
			foreach(var transform in _beforeActor.gameObject.GetComponentsInChildren<Transform>())
			{
				transform.gameObject.layer = 0;
			}

			// NOTE: すでにReleaseしているので、UnloadAllLoadedObjectsは不要
			Singleton<ContentsManager>.instance.Dispose();

			_characterName.text = _afterModel.master.name;
			_rarityIconView.UpdateRarity(_afterModel.master);
			_roleIconView.UpdateIcon(_afterModel.master);
			
			_afterActor.Show();

			yield return new WaitForSeconds(2.0f);

			_voicePlayer.OnAwake();

			// Submitting is enabled only after the result list has finished animating.
			yield return _result.Show(_beforeModel, _afterModel);
			
			submitEnable = true;
		}
		
		public override IEnumerator OnPush()
		{
			// The base push runs to completion before the transformation starts.
			yield return base.OnPush();

			yield return Transit();
		}

		void Update()
		{
			if (_te != null) _te.Execute();
		}

		void OnDestroy()
		{
			// Does for the after actor what Transit does for the before actor, and also unloads
			// the voice.
			_te.RemoveTask(_afterActor);
			_afterActor.Hide();
			_afterActor.transform.parent = null;
			_voicePlayer.Unload();
			Singleton<ContentsManager>.instance.Release(_afterActor);

			foreach(var transform in _afterActor.gameObject.GetComponentsInChildren<Transform>())
			{
				transform.gameObject.layer = 0;
			}
			
			// NOTE: すでにReleaseしているので、UnloadAllLoadedObjectsは不要
			Singleton<ContentsManager>.instance.Dispose();
		}
	}
}
