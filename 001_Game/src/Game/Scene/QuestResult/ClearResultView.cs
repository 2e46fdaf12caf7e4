/*
 * A result page for a cleared quest that shows the quest name, its clear reward and its trials.
 * Init fills the reward view and creates a QuestTrialView under _trialContainer, hiding the stamps
 * of the trials flagged in endQuestProxy.trials. ShowTransition plays the base transition and then
 * those trial animations, and a tap completes them at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Engine.Platforms.Unity;
using Game.Scene.UI;
using Engine.Common;
using Game.Model.Proxy;
using Game.Scene.Quest;

namespace Game.Scene.QuestResult
{
    public class ClearResultView : ContentsView
    {
        [SerializeField]
        UILabel _title;
        [SerializeField]
        QuestRewardView _clearRewardView;
        [SerializeField]
        UIWidget _trialContainer;

        QuestTrialView _trialView;

        QuestEndProxy _endQuestProxy;

        public ClearResultView()
        {
        }

        void Start()
        {
        }

        public void Init(QuestEndProxy endQuestProxy)
        {
            _endQuestProxy = endQuestProxy;
            // With no proxy nothing is built, so ShowTransition and OnTapped find no trial view.
            if (endQuestProxy == null)
            {
                return;
            }

            if (_title != null)
            {
                _title.text = endQuestProxy.userQuest.quest.name;
            }


            if (_clearRewardView != null)
            {
                _clearRewardView.UpdateData(endQuestProxy.clearReward, false);
            }
            if (_trialContainer != null)
            {
                _trialView = QuestTrialView.Create(_trialContainer.gameObject);
                if (_trialView != null)
                {
                    _trialView.UpdateData(endQuestProxy.userQuest);
                    // The stamps of the trials about to animate are hidden before the page is
                    // shown, so they do not appear before their animation.
                    _trialView.PreparePlay(endQuestProxy.trials);
                }
            }
        }

        /// <summary>
        /// 表示アニメーション
        /// </summary>
        public override IEnumerator ShowTransition(System.Action onfinish = null)
        {
            yield return base.ShowTransition(onfinish);

            if (_trialView != null)
            {
                // ShowTransition ends only when the trial sequence finishes or is completed by a
                // tap.
                yield return _trialView.Play(_endQuestProxy.trials);
            }
        }

        /// <summary>
        /// 非表示アニメーション
        /// </summary>
        public override IEnumerator HideTransition(System.Action onfinish = null, bool walkthrough = false)
        {
            yield return base.HideTransition(onfinish, walkthrough);
        }

        protected override void OnTapped()
        {
            if (_trialView != null)
            {
                // Only the trial animation is skipped, and a tap does nothing when no trial view
                // was created.
                _trialView.Complete();
            }
        }
    }
}
