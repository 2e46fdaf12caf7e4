/*
 * Renders one row of a quest list and animates its entrance. Init fills the labels, the reward,
 * the badges, the trial lamps and the lock or remaining-time state from a UserQuestProxy,
 * depending on the quest type. InitAsGroup instead hides the per-quest widgets and shows the group
 * name and the group banner. LoadBanner loads the banner image and then calls back, after which
 * the owner calls Show for a plain fade-in or Play for the slide-in highlight. The proxy stored by
 * either init method is what the detail button hands back through onTapDetail.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using Game.Scene.UI;
using Game.Utility;
using UnityEngine;

namespace Game.Scene.Quest
{
    public class QuestListCell : InteractionView
    {
        [SerializeField]
        UILabel _name;
        [SerializeField]
        UILabel _subName;
        [SerializeField]
        UILabel _stamina;
        [SerializeField]
        UISprite _staminaContainer;
        [SerializeField]
        UILabel _level;
        [SerializeField]
        UISprite _levelContainer;
        [SerializeField]
        UILabel _hunterRank;
        [SerializeField]
        UISprite _hunterRankContainer;
        [SerializeField]
        UILabel _remainingTime;
        [SerializeField]
        InteractionView _detailButton;
        [SerializeField]
        AssetImage _baseImage;

        [SerializeField]
        UISprite _focus;
        [SerializeField]
        UISprite _new;
        [SerializeField]
        UISprite _next;
        [SerializeField]
        UISprite _clear;
        [SerializeField]
        UISprite _locked;
        [SerializeField]
        QuestRewardView _reward;

        [SerializeField]
        UIWidget _trial;
        [SerializeField]
        List<UISprite> _trials;

        /// <summary>
        /// Set by Init or InitAsGroup and read by SetTrial, LoadBanner and OnTapDetail, so one of
        /// the init methods must run before those.
        /// </summary>
        UserQuestProxy _userQuestProxy;

        public UserQuestProxy userQuestProxy {
            get {
                return _userQuestProxy;
            }
        }

        /// <summary>
        /// Receives this cell and its proxy when the detail button is tapped; while it is null,
        /// taps are ignored.
        /// </summary>
        public Action<InteractionView, UserQuestProxy> onTapDetail;

        void Awake()
        {
            // Subscribes once for the component's lifetime, so reassigning onTapDetail later needs
            // no new subscription.
            if (_detailButton != null)
            {
                _detailButton.tappedAction += OnTapDetail;
            }
        }

        /// <summary>
        /// Fills the row for a single quest. Every badge and state widget is switched on or off
        /// explicitly, so a cell given another proxy keeps nothing from the quest it showed before.
        /// </summary>
        public void Init(UserQuestProxy userQuestProxy)
        {
            _userQuestProxy = userQuestProxy;
            if (_name != null)
            {
                _name.text = _userQuestProxy.quest.name;
            }
            if (_subName != null)
            {
                _subName.text = _userQuestProxy.quest.sub_name;
            }
            if (_stamina != null)
            {
                _stamina.text = _userQuestProxy.quest.cost_stamina.ToString();
            }
            if (_level != null)
            {
                _level.text = _userQuestProxy.quest.level.ToString();
            }
            if (_hunterRank != null)
            {
                _hunterRank.text = _userQuestProxy.quest.necessary_hunter_rank.ToString();
            }

            if (_reward != null)
            {
                // A cleared quest shows the repeat reward when one exists; otherwise the
                // first-clear reward shows only if the quest was never cleared. For example,
                // clear_count 2 with no everyRewardInventory hides the reward.
                if (userQuestProxy.userQuest.clear_count > 0 && userQuestProxy.everyRewardInventory != null)
                {
                    _reward.SetActive(true);
                    _reward.UpdateData(userQuestProxy.everyRewardInventory);
                }
                else
                {
                    bool isFirst = userQuestProxy.userQuest.clear_count == 0;
                    _reward.SetActive(isFirst);
                    if (isFirst)
                    {
                        _reward.UpdateData(userQuestProxy.firstRewardInventory);
                    }
                }
            }

            // Each stat container is hidden when its value is 0; for example, a quest with
            // cost_stamina 0 shows no stamina box.
            _levelContainer.SetActive(_userQuestProxy.quest.level != 0);
            _staminaContainer.SetActive(_userQuestProxy.quest.cost_stamina != 0);
            _hunterRankContainer.SetActive(_userQuestProxy.quest.necessary_hunter_rank != 0);
            if (_detailButton != null)
            {
                _detailButton.SetActive(true);
            }

            // Next takes precedence over New, so at most one of those two shows. The clear mark
            // shows whenever the quest is not new, which can include the next quest.
            _next.SetActive(userQuestProxy.isNext);
            _new.SetActive(!userQuestProxy.isNext && userQuestProxy.isNew);
            _clear.SetActive(!userQuestProxy.isNew);

            // Resets the trial lamps to off and hides them; only MAIN_BATTLE and FREE turn them
            // back on below.
            InitTrial();

            // These are defaults before the type switch, which turns lock and remaining time on
            // only for the types that use them.
            _focus.SetActive(false);
            _locked.SetActive(false);
            _remainingTime.SetActive(false);

            switch(_userQuestProxy.quest.type)
            {
                case Master.Entity.QuestType.MAIN_STORY: 
                case Master.Entity.QuestType.HUNTER_TASK_BATTLE:
                case Master.Entity.QuestType.HUNTER_TASK_STORY:
                case Master.Entity.QuestType.ADVENT:
                case Master.Entity.QuestType.EVENT:
                    break;
                case Master.Entity.QuestType.CHARA_BATTLE: 
                case Master.Entity.QuestType.CHARA_STORY:
                    // Character quests stay locked until their premise quest is cleared.
                    _locked.SetActive(!userQuestProxy.isPremiseQuestCleared);
                    break;
                case Master.Entity.QuestType.MAIN_BATTLE:
                case Master.Entity.QuestType.FREE:
                    SetTrial();
                    break;
                case Master.Entity.QuestType.ENHANCE:
                case Master.Entity.QuestType.EVOLVE:
                case Master.Entity.QuestType.SPIRIT:
                case Master.Entity.QuestType.GODS:
                case Master.Entity.QuestType.MATERIAL:
                    // Time-limited types show the remaining time and are locked while the quest is
                    // not open.
                    SetRemainingTime(userQuestProxy);
                    _remainingTime.SetActive(true);
                    _locked.SetActive(!userQuestProxy.isOpen);
                    break;
            }
        }

        /// <summary>
        /// Shows a group header row: every per-quest widget is hidden, the name comes from the
        /// quest group, and the banner uses the group's banner asset name instead of the quest's.
        /// Loading starts at once, with no completion callback.
        /// </summary>
        public void InitAsGroup(UserQuestProxy userQuestProxy)
        {
            _userQuestProxy = userQuestProxy;
            InitTrial();

            _levelContainer.SetActive(false);
            _staminaContainer.SetActive(false);
            _hunterRankContainer.SetActive(false);
            _detailButton.SetActive(false);

            _new.SetActive(false);
            _next.SetActive(false);
            _clear.SetActive(false);
            _reward.SetActive(false);
            _focus.SetActive(false);
            _locked.SetActive(false);
            _remainingTime.SetActive(false);

            if (_name != null)
            {
                _name.text = _userQuestProxy.questGroup.group_name;
            }
            if (_subName != null)
            {
                _subName.text = _userQuestProxy.quest.sub_name;
            }

            _baseImage.Initialize(_userQuestProxy.bannerAssetBundleName, _userQuestProxy.questGroup.bannerAssetName);
            StartCoroutine(_baseImage.Load());
        }

        /// <summary>
        /// Loads the quest's own banner. onComplete runs from both the success and the failure
        /// callback, so a caller waiting on it goes on even when the image fails.
        /// </summary>
        public void LoadBanner(Action onComplete = null)
        {
            _baseImage.Initialize(userQuestProxy.bannerAssetBundleName, userQuestProxy.bannerAssetName, string.Empty, string.Empty,
                (Texture texture) => {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                },
                () => {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
            StartCoroutine(_baseImage.Load());
        }

        /// <summary>
        /// Turns every lamp off and hides the trial row. It runs before SetTrial so that no lamp
        /// from an earlier quest stays lit.
        /// </summary>
        void InitTrial()
        {
            _trial.SetActive(false);
            for (int i = 0; i < _trials.Count; i++)
            {
                var trialIcon = _trials[i];
                trialIcon.spriteName = "ico_trial_lamp_off";
            }
        }

        void SetTrial()
        {
            // Lamps show only if the user data holds at least as many trial flags as there are
            // lamps. For example, 3 lamps with 2 flags leaves the row hidden, while 3 lamps with 4
            // flags lights the first 3 by their flags.
            if (_userQuestProxy.userQuest.clear_trials.Length >= _trials.Count)
            {
                _trial.SetActive(true);
                for (int i = 0; i < _trials.Count; i++)
                {
                    var trialIcon = _trials[i];
                    trialIcon.spriteName = _userQuestProxy.userQuest.clear_trials[i] == false ? "ico_trial_lamp_off" : "ico_trial_lamp_on";
                }
            }
        }

        /// <summary>
        /// Fills the label from the calendar end time only while the quest is open. A closed quest
        /// gets an empty label, which Init still activates.
        /// </summary>
        void SetRemainingTime(UserQuestProxy proxy)
        {
            if (_remainingTime == null)
            {
                return;
            }

            if (proxy.isOpen)
            {
                _remainingTime.text = DateUtility.GetRemainingTimeString(proxy.endTimeWithCalendar);
            }
            else
            {
                _remainingTime.text = string.Empty;
            }
        }

        /// <summary>
        /// Passes on the tap with this cell and its proxy, not with the button itself.
        /// </summary>
        void OnTapDetail(InteractionView btn)
        {
            if (onTapDetail != null)
            {
                onTapDetail.Invoke(this, _userQuestProxy);
            }
        }

        /// <summary>
        /// Returns a 0.1 s linear fade of alpha to 1 starting from the current alpha; callers set
        /// alpha to 0 first to get a fade-in.
        /// </summary>
        public DG.Tweening.Tween Show()
        {
            return DOTween
                .To(
                    () => alpha,   
                    (a) => alpha = a,
                    1f, 0.1f)
                .SetEase(Ease.Linear);
        }

        /// <summary>
        /// Entrance for newly unlocked quests. The cell starts invisible and shifted right by
        /// Constants.uiWidth, fades in over 0.1 s, and at 0.2 s slides to x 0 with OutQuad over
        /// viewTransitDuration.
        /// </summary>
        public void Play()
        {
            alpha = 0f;
            _focus.alpha = 0f;
            _focus.SetActive(true);
            var pos = transform.localPosition;
            pos.x = Constants.uiWidth;
            transform.localPosition = pos;

            DOTween.To(
                () => alpha,   
                (a) => alpha = a,
                1f, 0.1f)
                .SetEase(Ease.Linear)
                ;

            var seq = DOTween.Sequence();
            seq.Insert(0.2f,
                transform.DOLocalMoveX(0f, Constants.viewTransitDuration)
                .SetEase(Ease.OutQuad)
                .OnComplete(
                    () => {
                        Debug.Log("hey" + transform.localPosition);
                    }
                )
            );
            // Once the slide ends, the focus sprite flashes: its alpha rises to 0.5 over 0.3 s,
            // then falls to 0 over 0.3 s, leaving it active but invisible.
            seq.Append(
                DOTween.ToAlpha (
                    () => _focus.color,
                    color => _focus.color = color,
                    0.5f, 0.3f)
                .SetEase(Ease.InExpo)
                );
            seq.Append(
                DOTween.ToAlpha(
                    () => _focus.color,   
                    color => _focus.color = color,
                    0f, 0.3f)
                .SetEase(Ease.Linear)
                );
        }
    }
}
