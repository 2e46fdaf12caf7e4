/*
 * Runs the party organizing scene through its load, arrive, leave and unload steps. OnLoad takes a
 * PartySelectView from the request's first argument, or finds one among its children and
 * initialises it with the user's decks and current deck index. It hands that view, the character
 * selector and the user's units to a PartyOrganizeInstance, then plays the opening transitions.
 * Header buttons open a deck list dialog and a rename dialog, both acting on the deck currently
 * shown. OnLeave saves all decks and reloads the home background actor for the selected deck;
 * OnUnload disposes the instance and plays the closing transitions.
 */
using Engine.Common;
using System.Collections;
using Engine.Platforms.Unity;
using Game.Scene.Chara;
using Game.Scene.PartyOrganize;
using Game.Scene.UI;
using Game.Studio;
using SceneTree;
using Engine.Platforms.Unity.NGUI;
using System;
using System.Collections.Generic;
using Network.Api;
using Game.Network;
using Game.Model.Proxy;
using Engine.Platforms.Unity.NGUI.Dialog;
using UnityEngine;

namespace Game.Scene
{
	public class PartyOrganizeScene : SceneTree.SceneObject
	{
		private PartySelectView _partySelectView;
		[SerializeField]
		CharacterSelectView _characterSelectView;

        [SerializeField]
        UIWidget _headerWidget;
        [SerializeField]
        UILabel _partyNameLabel;

        [SerializeField]
        InteractionView _partyNameEditButton;
        [SerializeField]
        InteractionView _partyListButton;

		/// <summary>
		/// Created in OnLoad and ticked by Update each frame; until then it is null and Update does
		/// nothing.
		/// </summary>
		TaskExecutor _te;
		PartyOrganizeInstance _instance;

		#region implement

		public override IEnumerator OnPrepare(SceneTree.SceneRequest scene_request)
		{
            yield return ShowTask(false);
		}

		public override IEnumerator OnLoad(SceneTree.SceneRequest scene_request)
		{
            yield return ShowTask(true);

            // A view passed in by the caller is used as given and is not initialised again here.
            _partySelectView = (PartySelectView)scene_request.GetArg(0);

            if (null == _partySelectView)
            {
                _partySelectView = GetComponentInChildren<PartySelectView>(true);
                _partySelectView.SetActive(true);

                _partySelectView.Init(Singleton<UserDataProxy>.instance.GetUserDeckProxyList(), Singleton<UserDataProxy>.instance.currentDeckIndex);
            }

            if(null == _partySelectView)
            {
                throw new Exception("PartySelectViewが見つかりません");
            }

            _partyNameLabel.text = _partySelectView.currentDeckProxy.name;

            _te = new TaskExecutor();
            _partyListButton.tappedAction += OnTapPartyListButton;
            _partyNameEditButton.tappedAction += OnTapPartyNameEdit;

            // A null entry goes first, ahead of a copy of the user's units, so each unit sits one
            // place after its position in userUnits.
            var list = new List<UserUnit>(Singleton<UserDataProxy>.instance.userUnits);
			list.Insert(0, null);

			_instance = new PartyOrganizeInstance(_partySelectView, _characterSelectView, OnPartyChanged, _te, list);

			_characterSelectView.PrepareTransition();

			// 演出つける
			_headerWidget.alpha = 0f;

			// Both transitions run together; the loop calls Execute once per frame until the
			// parallel task leaves the Execute state, while the header fades in from the zero
			// alpha set above.
			ParallelExecutableTask pe = new ParallelExecutableTask();
			
			pe.AddTask(new CoroutineTask(_characterSelectView.ShowTransition()));
			pe.AddTask(new CoroutineTask(_partySelectView.ShowTransition()));

            _headerWidget.FadeInTransit(5);
			
			while (pe.status == TaskStatus.Execute)
			{
				pe.Execute();

				yield return null;
			}

		}

		public override IEnumerator OnArrive(SceneRequest scene_request)
		{
            SceneTitleView.Show("部隊編成");
            SceneBackButtonView.SetBack(OnTapReturn, false);

            return base.OnArrive(scene_request);
		}

		public override IEnumerator OnLeave(SceneTree.SceneRequest scene_request)
		{
			// デッキ情報をセーブする
			DeckSaveRequest request = new DeckSaveRequest(Singleton<UserDataProxy>.instance.userDecks);
			// The save is waited for before the background is touched; its callback puts the
			// user's deck list back into the view, which UpdateData ignores if the deck count has
			// changed.
			yield return Singleton<RequestProcessor>.instance.Request<DeckSaveRequest, DeckSaveResponse, SaveDeckProxy>(request,
			(SaveDeckProxy proxy) => {
				_partySelectView.UpdateData(Singleton<UserDataProxy>.instance.GetUserDeckProxyList());
			}, true);

			Singleton<ContentsManager>.instance.EndProtect(1);
            Singleton<HomeBackground>.instance.ReleaseActor();

			// The old actor is released first, then the actor for the deck shown at the moment of
			// leaving is loaded.
			yield return Singleton<HomeBackground>.instance.LoadActor(_partySelectView.currentDeckProxy);

            Singleton<ContentsManager>.instance.Dispose();
			Singleton<ContentsManager>.instance.BeginProtect();
			
			yield return base.OnLeave(scene_request);
		}

		public override IEnumerator OnUnload(SceneRequest scene_request)
		{
			// Only the character selector and the header are animated out here, after the instance
			// is disposed.
			_instance.Dispose();

			ParallelExecutableTask pe = new ParallelExecutableTask();

			pe.AddTask(new CoroutineTask(_characterSelectView.HideTransition()));
            _headerWidget.FadeOutTransit(5);

            while (pe.status == TaskStatus.Execute)
			{
				pe.Execute();
				yield return null;
			}
		}

		public override IEnumerator OnAbort(Exception e)
		{
			return base.OnAbort(e);
		}
		#endregion

		#region Unity function
		// Use this for initialization
		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{
			if (null != _te) { _te.Execute(); }
		}

		void OnDestroy()
		{
		}
		#endregion

		#region UI event
		void OnTapReturn()
		{
			SingletonBehaviour<SceneProcessor>.instance.HistoryBack();
        }

		#endregion

		/// <summary>
		/// Change callback handed to PartyOrganizeInstance; it keeps the header label on the
		/// current deck's name.
		/// </summary>
		void OnPartyChanged(UserDeckProxy user_deck_proxy)
		{
			_partyNameLabel.text = user_deck_proxy.name;
		}

		void OnTapPartyNameEdit(InteractionView obj)
		{
			var dialog = PartyNameInputDialogView.Create(_partySelectView.currentDeckProxy.name);
			SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (result) =>
			{
				var cast = (PartyNameInputResult)result;
				// Cancel closes the dialog and leaves the name untouched.
				if (!cast.isYes)
				{
					SingletonBehaviour<DialogStack>.instance.Pop();
					return;
				}

				// The new name is written into the shown deck's proxy and mirrored in the header
				// label.
				_partySelectView.currentDeckProxy.name = cast.deckName;
				_partyNameLabel.text = cast.deckName;

				SingletonBehaviour<DialogStack>.instance.Pop();
			});
		}

        void OnTapPartyListButton(InteractionView button)
        {
            var dialog = PartyListDialogView.Create();
            dialog.Init(_partySelectView.deckProxyList, (view, userPartyProxy) =>
            {
				// The chosen deck's index value becomes the view's position, which CurrentDeck
				// then reads by list position.
				_partySelectView.currentDeckIndex = userPartyProxy.index;
				_partySelectView.UpdatePartyData();

                SingletonBehaviour<DialogStack>.instance.Pop();
			});

			// Closing the dialog without a choice pops it the same way.
			SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (result) =>
			{
                SingletonBehaviour<DialogStack>.instance.Pop();
            });
        }
    }
}
