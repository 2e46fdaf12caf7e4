/*
 * Shows one reward item with its name, quantity and icon, plus either a cover or a received mark,
 * and plays a reveal animation. UpdateData sets the static state, PreparePlay resets it to
 * covered, Play animates the cover, and Complete jumps the running animation to its end.
 */
using Engine.Platforms.Unity;
using Engine.Sound;
using Engine.Common;
using Game.Scene.UI;
using Game.Utility;
using Game.Model.Proxy;
using UnityEngine;
using DG.Tweening;

namespace Game.Scene.Quest
{
    public class QuestRewardView : BaseBehaviour
    {
        [SerializeField]
        UILabel _nameLabel;
        [SerializeField]
        UILabel _valueLabel;
        [SerializeField]
        UISprite _received;
        [SerializeField]
        UISprite _iconContainer;
        [SerializeField]
        InventoryIconView _iconView;
        [SerializeField]
        UISprite _cover;

        Tween _tween;

        public static QuestRewardView Create(UnityEngine.GameObject parent)
        {
            var go = PrefabInstantiate.Create<QuestRewardView>("Scene/Quest/QuestRewardView", parent.transform);
            go.transform.ResetTo(parent);
            return go;
        }

        void Start()
        {
        }

        /// <summary>
        /// A null inventory leaves the view unchanged. The cover and the received mark are always
        /// opposite; for example, received false shows the cover.
        /// </summary>
        public void UpdateData(InventoryProxy inventory, bool received = false)
        {
            if (inventory == null)
            {
                return;
            }

            if (_nameLabel != null)
            {
                _nameLabel.text = inventory.name;
            }
            if (_valueLabel != null)
            {
                _valueLabel.text = inventory.quantity.ToString();
            }
            if (_iconView != null)
            {
                _iconView.UpdateData(inventory);
            }
            _received.SetActive(received);
            _cover.SetActive(!received);
        }

        public void PreparePlay()
        {
            _received.SetActive(false);
            _cover.SetActive(true);
        }

        public Tween Play(float delay = 0f)
        {
            // Any earlier reveal is killed without being completed, so only one animation drives
            // the cover at a time.
            if (_tween != null)
            {
                _tween.Kill(false);
            }

            _cover.color = Color.black;
            _cover.alpha = 0.5f;
            _cover.SetActive(true);
            var seq = DOTween.Sequence();
            // After the delay, the black half-transparent cover turns white over 0.3 s. When that
            // ends, a separate 0.3 s fade to alpha 0 begins outside the sequence, so the
            // sequence's sound plays as that fade starts.
            seq.Insert (delay, 
                DOTween.To(
                    () => _cover.color,
                    c => _cover.color = c,
                    new Color(1f, 1f, 1f, 0.5f), 0.3f)
                .SetEase(Ease.InExpo)
                .OnComplete(
                    () => {
                        DOTween.ToAlpha (
                            () => _cover.color,
                            color => _cover.color = color,
                            0f, 0.3f)
                        .SetEase(Ease.Linear);
                    }
                )
            );
            seq.OnComplete(()=>{
                        Singleton<SoundPlayer>.instance.
                            PlaySe(SoundPlayer.SeType.se_ok_m);
            });
            _tween = seq;
            return seq;
        }

        /// <summary>
        /// Completing the stored sequence also runs its callbacks, including the sound.
        /// </summary>
        public void Complete()
        {
            if (_tween != null)
            {
                _tween.Complete(true);
            }
        }
    }
}
