/*
 * Fills a level-up popup from an experience result and animates how it appears and disappears.
 * Init writes the before and after levels as text. It also fills the info label's template with
 * the stamina gained between the two levels. ShowTransition fades the popup in with a sound, waits
 * for the base transition, then pops the new level into view and starts particles. Init should run
 * once, before ShowTransition, because it uses up the label's template text.
 */
using System;
using System.Collections;
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Sound;
using Game.Model.Proxy;
using Network.Api;
using UnityEngine;

namespace Game.Scene.QuestResult
{
    public class PlayerLevelUpView : Game.Scene.UI.ContentsView
    {
        [SerializeField]
        UILabel _beforeLevel;

        [SerializeField]
        UILabel _afterLevel;

        [SerializeField]
        UILabel _levelUpInfo;

        void Start()
        {
        }

        /// <summary>
        /// 経験値結果をViewに反映する
        /// </summary>
        public void Init(UserProxy userProxy, ExpResult expResult)
        {
            if (userProxy == null || expResult == null)
            {
                return;
            }

            if (_beforeLevel != null)
            {
                _beforeLevel.text = expResult.before_lv.ToString();
            }

            if (_afterLevel != null)
            {
                _afterLevel.text = expResult.after_lv.ToString();
            }

            if (_levelUpInfo != null)
            {
                var beforeStamina = userProxy.GetPlayerStamina(expResult.before_lv);
                var afterStamina = userProxy.GetPlayerStamina(expResult.after_lv);
                // The label's current text is used as the format template, so a second Init would
                // find the placeholder already replaced. Example: stamina 50 at the old level and
                // 53 at the new one puts 3 into it.
                _levelUpInfo.text = string.Format(_levelUpInfo.text, afterStamina - beforeStamina);
            }
        }

        /// <summary>
        /// 演出開始
        /// </summary>
        public override IEnumerator ShowTransition(Action onfinish = null)
        {
            // Starting from zero scale lets the DOScale below grow the new level from nothing.
            _afterLevel.transform.localScale = Vector3.zero;
            this.alpha = 0.0f;
            
            Singleton<SoundPlayer>.instance.PlaySe(SoundPlayer.SeType.se_levelup, 1.0f);
            DOTween.To(() => this.alpha, x => this.alpha = x, 1.0f, 0.1f).SetEase(Ease.Linear);

            // The base transition finishes before the level pop and particles begin.
            yield return base.ShowTransition(onfinish);

            _afterLevel.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            // A WidgetParticleEmitter must sit on the same GameObject.
            var widgetParticleEmitter = this.GetComponent<WidgetParticleEmitter>();
            widgetParticleEmitter.Set();

        }

        /// <summary>
        /// 演出終了
        /// </summary>
        public override IEnumerator HideTransition(Action onfinish = null, bool walkthrough = false)
        {
            DOTween.To(() => this.alpha, x => this.alpha = x, 0.0f, 0.2f).SetEase(Ease.Linear);

            yield return base.HideTransition(onfinish, walkthrough);
        }

    }
}
