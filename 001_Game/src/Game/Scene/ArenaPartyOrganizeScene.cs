/*
 * Builds the arena deck-editing screen. OnPrepare prepares and shows the party, character and
 * background views and creates a task executor that Update runs each frame. It hands a
 * PartyOrganizeInstance the user's units with a leading null entry, and marks the units whose
 * variation is among the current arena's bonus characters. OnLeave hides the views and sends the
 * arena deck's unit ids to the server in a save request. The back button returns to the parent
 * scene.
 */
using Network.Api;
using Game.Scene.Chara;
using Game.Scene.PartyOrganize;
using UnityEngine;

namespace Game.Scene
{
	public class ArenaPartyOrganizeScene : SceneTree.SceneObject
	{
		[SerializeField]private PartySelectView
			_partySelectView;
		[SerializeField]private CharacterSelectView _characterSelectView;

		[SerializeField]private UI.ContentsView _bg;


		/// <summary>
		/// Stays null until OnPrepare runs, so Update skips execution until then.
		/// </summary>
		private Engine.Common.TaskExecutor _te;
		private Game.Scene.PartyOrganize.PartyOrganizeInstance _instance;

		void Start()
		{
		}

		void Update()
		{
			if (_te != null)
			{
				_te.Execute();
			}
		}

		public override System.Collections.IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
		{
			_partySelectView.PrepareTransition();
			_characterSelectView.PrepareTransition();
			_bg.PrepareTransition();

			_te = new Engine.Common.TaskExecutor();

			this._partySelectView.Init(Engine.Common.Singleton<Game.Model.Proxy.UserDataProxy>.instance.GetUserArenaDeckProxy());

			// The list is a new copy, so inserting the null placeholder leaves the shared
			// userUnits collection unchanged.
			var userUnits = new System.Collections.Generic.List<UserUnit>(Engine.Common.Singleton<Game.Model.Proxy.UserDataProxy>.instance.userUnits);
			userUnits.Insert(0, null);// CharacterSelectのリスト用
			this._instance = new PartyOrganizeInstance(
				this._partySelectView,
				this._characterSelectView,
				null,
				_te,
				userUnits
			);

			// 対象のパーティーをハイライトする
			var targetUserUnits = new System.Collections.Generic.List<UserUnit>();
			// Only variations are compared. For example, if the bonus list holds variations 3 and
			// 7, every owned unit whose master has variation 3 or 7 is highlighted, duplicates
			// included.
			var bonusCharaIndexes = Engine.Common.Singleton<Game.Model.Proxy.UserDataProxy>.instance.currentArena.bonusCharaList.ConvertAll((input) =>
			{
				return input.master.variation;
			});
			// Loops over the original collection, not the copy, so the null placeholder never
			// reaches the unitMaster access.
			foreach (var userUnit in Engine.Common.Singleton<Game.Model.Proxy.UserDataProxy>.instance.userUnits)
			{
				if (bonusCharaIndexes.Contains(userUnit.unitMaster.variation))
				{
					targetUserUnits.Add(userUnit);
				}
			}

			this._characterSelectView.SetHighlightTarget(targetUserUnits);

			this._partySelectView.Show();
			this._characterSelectView.Show();
			this._bg.Show();

			UI.SceneBackButtonView.SetBack(OnTapReturn);


			yield break;
		}


		public override System.Collections.IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
		{
			yield break;
		}

		public override System.Collections.IEnumerator OnArrive(SceneTree.SceneRequest scene_request)
		{
			yield break;
		}



		public override System.Collections.IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
		{
			this._partySelectView.Hide(false);
			this._characterSelectView.Hide(false);
			this._bg.Hide(false);

			// デッキの編成を保存する。//
			var req_arena = new global::Network.Api.ArenaDeckSaveRequest();
			// The ids are read at leave time, so the request carries whatever the stored arena
			// deck holds at that moment.
			req_arena.user_unit_ids = Engine.Common.Singleton<Game.Model.Proxy.UserDataProxy>.instance.userData.user_arena_deck.user_unit_ids;
			// Leaving waits for the request to finish; the success callback only logs the
			// response.
			yield return Engine.Common.Singleton<Game.Network.RequestProcessor>.instance.Request(req_arena, () => { Debug.Log(JsonUtility.ToJson(req_arena.GetResponse())); });
		}

		public override System.Collections.IEnumerator OnUnload(SceneTree.SceneRequest scene_request)
		{
			yield break;
		}

		public override System.Collections.IEnumerator OnAbort(System.Exception e)
		{
			yield break;
		}

		void OnTapReturn()
		{
			Engine.Platforms.Unity.SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("..");
		}
	}
}
