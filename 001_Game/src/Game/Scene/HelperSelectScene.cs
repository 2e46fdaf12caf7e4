/*
 * Runs the pre-battle screen where the player may pick a helper and start the quest passed in as
 * the scene's first argument. OnPrepare stores that TargetMapData. OnLoad fills the quest title,
 * the stamina cost and the helper scroll, or shows a cover with an alert when helpers are not
 * allowed. OnArrive and OnUnload play the view's show and hide transitions. Tapping a helper or
 * the start button checks stamina first, then either opens a confirmation dialog or goes straight
 * to StartCurrentQuest, which sends a QuestStartRequest and moves to the battle loading scene;
 * OnArrive and OnLeave also notify the parent QuestSelectScene about party-organization visits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Model.Proxy;
using Game.Network;
using Game.Studio;
using Game.Studio.Voice;
using Master;
using Master.Entity;
using Network;
using Network.Api;
using SceneTree;
using UnityEngine;
using scene = Game.Scene.UI.ContentsView;
using partyOrganize = Game.Scene.PartyOrganize.HelperBannerView;
using partySelect = Game.Scene.PartyOrganize.HelperSelectDialogView;
using Game.Scene.PartyOrganize;
using Game.Scene.Quest;

namespace Game.Scene
{
    public class HelperSelectScene : SceneObject
    {
        [SerializeField]
        QuestTitleView _questTitleView;
        
        [SerializeField]
        InteractionView _buttonQuestStart;

        [SerializeField]
        private UILabel _stamina;

        [SerializeField]
        private scene _helperSelectView;

        [SerializeField]
        private CachedListScroll _scroll;

        [SerializeField]
        UIWidget _cover;
        
        [SerializeField]
        UILabel _alert;
        
        /// <summary>
        /// Handler returned by _scroll.Initialize; it is assigned only when the quest allows helper
        /// selection, so otherwise it stays null.
        /// </summary>
        ICachedListHandler<UserProfile> _scrollHandler;
        
        /// <summary>
        /// Set in OnPrepare from argument 0; OnLoad, both tap handlers and StartCurrentQuest
        /// dereference it, so the scene must be requested with a TargetMapData first argument,
        /// because the 'as' cast yields null for any other type.
        /// </summary>
        TargetMapData _targetMapData = null;

        private void Start()
        {
        }
        
        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            _targetMapData = scene_request.GetArg(0) as TargetMapData;
            
            _helperSelectView.PrepareTransition();

            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            _buttonQuestStart.tappedAction += OnTapQuestStart;
            
            //スクロールリスト表示用データ生成
            var proxy = _targetMapData.quest;
          
            if(_questTitleView != null)
            {
                _questTitleView.UpdateData(proxy);
            }
            
            if(_stamina != null)
            {
                _stamina.text = proxy.quest.cost_stamina.ToString();
            }
            
            // When helpers are allowed, each row view is cast to HelperBannerView and initialized
            // with its UserProfile, a press plays the touch sound, and a tap goes to OnTapHelper.
            if (proxy.canHelperSelect == true)
            {
                var helperList = UserDataProxy.instance.userData.userHelperList;
                _scrollHandler = _scroll.Initialize(helperList, 
                    (InteractionView view, UserProfile userProfile) =>
                    {
                        partyOrganize partyView = view as partyOrganize;
                        partyView.Initialize(userProfile, true); 
                        partyView.Active();
                })
                .OnPressAction((arg1, arg2) =>
                {
                    SoundPlayer.instance.PlaySe(SoundPlayer.SeType.se_touch, 1F);
                });
                
                _scrollHandler.OnTapAction(OnTapHelper);
            }
            
            // The scroll and the cover with its alert are toggled as opposites, so only one side
            // is visible; e.g. with canHelperSelect false the scroll hides and the alert gets the
            // story-quest text if isStoryQuest is true, otherwise the no-friend text.
            _scroll.SetActive(proxy.canHelperSelect);
            _cover.SetActive(!proxy.canHelperSelect);
            _alert.SetActive(!proxy.canHelperSelect);
            if (!proxy.canHelperSelect)
            {
                if (proxy.isStoryQuest)
                {
                    _alert.text = "このクエストに戦闘は発生しません";
                }
                else
                {
                    _alert.text = "このクエストにフレンドは呼べません";
                }   
            }
                
            return base.OnLoad(scene_request);
        }

        public override IEnumerator OnArrive(SceneRequest scene_request)
        {
            UI.SceneTitleView.Show("出撃準備");
            UI.SceneBackButtonView.SetBack(OnBack);
            
            SingletonBehaviour<HeaderView>.instance.SetActive(true);
            SingletonBehaviour<FooterView>.instance.SetActive(true);
            
            // A fromPath containing "PartyOrganize" means the player is coming back from party
            // organization, so the parent quest select scene is told through FromPartyOrganize;
            // OnLeave makes the matching ToPartyOrganize call.
            if (scene_request.fromPath.Contains("PartyOrganize"))
            {
                var questSelectScene = GetQuestSelectScene();
                if(questSelectScene != null)
                {
                    questSelectScene.FromPartyOrganize();
                }
            }
            
            // 登場演出
            yield return _helperSelectView.ShowTransition();
        }
       
        public override IEnumerator OnLeave(SceneRequest scene_request)
        {
            if(scene_request.toPath.Contains("PartyOrganize"))
            {
                var partySelectScene = GetQuestSelectScene();
                if(partySelectScene != null)
                {
                    partySelectScene.ToPartyOrganize();
                }
            }
            
            // The order matters: protection ends before the actors are released and rebuilt for
            // the current deck, which may have changed on this screen, and Dispose runs before
            // protection begins again, the same sequence as HomeBackground.ReloadActor.
            ContentsManager.instance.EndProtect(1);
            HomeBackground.instance.ReleaseActor();         // シーンが変わってもバトルの最中に影響が残る為、強制的にリリースする
            yield return HomeBackground.instance.LoadActor(UserDataProxy.instance.currentDeck);
            ContentsManager.instance.Dispose();
            ContentsManager.instance.BeginProtect();
        }

        public override IEnumerator OnUnload(SceneRequest scene_request)
        {
            yield return _helperSelectView.HideTransition();
        }

        public override IEnumerator OnAbort(Exception e)
        {
            return base.OnAbort(e);
        }

        public override void OnBack()
        {
            SingletonBehaviour<SceneProcessor>.instance.HistoryBack();
        }
        
        /// <summary>
        /// Compares current stamina with the quest's cost_stamina; e.g. 8 stamina against a cost of
        /// 10 opens the recovery dialog and returns. Otherwise the start button is disabled while
        /// the confirmation dialog is open and is re-enabled only if the dialog is declined.
        /// </summary>
        private void OnTapHelper(InteractionView btn, UserProfile helper)
        {
            //スタミナが足りなかったらダイアログを開いて終了
            if(UserDataProxy.instance.userProxy.currentStamina < _targetMapData.quest.quest.cost_stamina)
            {
                StartCoroutine(StaminaRecoveryDialogView.RecoverySequence(this, true, null));
                return;
            }

            _buttonQuestStart.GetComponent<ButtonTweener>().SetEnable(false);
            
            // The id is copied to a local so the dialog callback starts the quest with this
            // helper.
            long helperUserId = helper.user_id;
            
            var dialog = partySelect.Create();
            dialog.Initialize(_targetMapData.quest.quest.cost_stamina, UserDataProxy.instance.currentDeck, helper);
            SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (result) =>
            {
                // The dialog is popped before its result is read; on yes the quest starts with the
                // helper's id and the party slot the dialog returned, so StartCurrentQuest skips
                // that slot when picking a voice.
                SingletonBehaviour<DialogStack>.instance.Pop(1);
                var r = (partySelect.HelperSelectDialogResult) result;
                if (r.isYes)
                {
                    StartCoroutine(StartCurrentQuest(helperUserId, r.helperIndex));
                }
                else
                {
                    _buttonQuestStart.GetComponent<ButtonTweener>().SetEnable(true);
                }
            });
        }
        
        // スタートボタン押した時
        void OnTapQuestStart(InteractionView btn)
        {
            //スタミナが足りなかったらダイアログを開いて終了
            if(UserDataProxy.instance.userProxy.currentStamina < _targetMapData.quest.quest.cost_stamina)
            {
                StartCoroutine(StaminaRecoveryDialogView.RecoverySequence(this, true, null));
                return;
            }             
            
            // With no arguments the defaults of -1 leave the helper fields of the request unset
            // and exclude no party slot from the voice pick.
            StartCoroutine(StartCurrentQuest());
        }
        
        /// <summary>
        /// Disables UI input, builds the start request from the quest id and the current deck id,
        /// plays a voice line, sends the request, and on success goes to the battle loading scene
        /// with the quest proxy and the user_battle from the response.
        /// </summary>
        IEnumerator StartCurrentQuest(long helperUserId = -1, int helperIndex = -1)
        {
            UICameraSet.EnableUI(false);
            
            var request = new QuestStartRequest();
            request.quest_id = _targetMapData.quest.quest.id;
            request.deck_id = UserDataProxy.instance.currentDeck.id;
            
            // -1 is the no-helper value, matching the default parameters.
            if(helperUserId != -1)
            {
                request.helper_user_id = helperUserId;
                request.helper_index = helperIndex;
            }

            //ヘルパー以外の出撃キャラのボイスを流す
            var unit_ids = new List<int>();
            // Collects the unit ids of filled slots except the helper's slot; e.g. with slots 0
            // and 1 filled, slot 2 empty and helperIndex 1, only slot 0's unit is a candidate.
            for (var i = 0; i < Constants.partyMemberMax; ++i)
            {
                if (i == helperIndex)
                {
                    continue;
                }

                if (UserDataProxy.instance.currentDeck.characterList[i] == null)
                {
                    continue;
                }

                unit_ids.Add(UserDataProxy.instance.currentDeck.characterList[i].unit_id);
            }
            
            if (0 < unit_ids.Count)
            {
                // The int overload of Random.Range excludes the upper bound, so the index stays
                // within 0 to Count-1.
                var index = UnityEngine.Random.Range(0, unit_ids.Count);
                var unit_id = unit_ids[index];
                var vp = new VoicePlayer(Units.GetById(unit_id).voice_name);
                yield return vp.Load();
                // The voice unloads itself in its completion callback; this call is not yielded,
                // so the request below is sent without waiting for the voice to end.
                vp.OnQuestStart(() =>
                {
                    vp.Unload();
                });
            }
            
            yield return RequestProcessor.instance.Request(request);
            
            // On error the coroutine stops here and no scene change is made.
            if(request.IsError())
            {
                yield break;
            }
                        
            var response = request.GetResponse();
            var battle = response.user_data.user_battle;
            
            SingletonBehaviour<SceneProcessor>.instance.Goto(
                "/Battle/StageLoad",
                _targetMapData.quest,
                battle,
                false
            );
            
            UICameraSet.EnableUI(true);
        }
        
        QuestSelectScene GetQuestSelectScene()
        {
            var scenePath = this.scenePath;
            // The parent path is this scene's path with the trailing "HelperSelect/" cut off; e.g.
            // "/A/HelperSelect/" becomes "/A/". Substring throws if the path is shorter than that
            // segment.
            return SingletonBehaviour<SceneProcessor>.instance.GetScene<QuestSelectScene>(scenePath.Substring(0, scenePath.Length - "HelperSelect/".Length));
        }
    }
}
