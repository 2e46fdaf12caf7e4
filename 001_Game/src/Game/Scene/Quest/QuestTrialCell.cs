/*
 * Shows one quest trial: its condition text, a cleared stamp, a received mark and an optional
 * reward icon with a quantity. UpdateData fills the widgets from a UserQuestTrial. PreparePlay
 * then hides the stamp and mark, so that Play can reveal them with a dimming cover and a sound.
 * Complete jumps the sequence that Play stored in _tween to its end.
 */
using UnityEngine;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using DG.Tweening;
using Engine.Common;
using Engine.Sound;
using Game.Scene.UI;
using Master.Entity;

namespace Game.Scene.Quest
{
    public class QuestTrialCell : BaseBehaviour
    {
        [SerializeField]
        UISprite _received;
        [SerializeField]
        UISprite _iconContainer;
        [SerializeField]
        UILabel _num;
        [SerializeField]
        UILabel _title;
        [SerializeField]
        UISprite _clear;
        [SerializeField]
        UISprite _cover;

        Tween _tween;
        UserQuestTrial _trial;

        public QuestTrialCell()
        {
        }

        public UserQuestTrial trial
        {
            get { return _trial; }
        }
        void Start()
        {
            _cover.SetActive(false);
        }

        public void UpdateData(UserQuestTrial trial)
        {
            // The trial is kept even when null, so the trial property returns null for a cleared
            // cell.
            _trial = trial;
            if (trial == null)
            {
                Clear();
                return;
            }
            if (_title != null)
            {
                // The flavor text of the trial type is a format string, and param fills its
                // placeholder.
                _title.text = string.Format(trial.type.GetFlavor(), trial.param);
            }
            _clear.SetActive(trial.clear);
            _received.SetActive(trial.clear);

            // Without a reward inventory, the quantity and icon are hidden and no icon view is
            // built.
            if (trial.trialRewardInventory == null)
            {
                _num.SetActive(false);
                _iconContainer.SetActive(false);
                return;
            }
            if (_num != null)
            {
                _num.text = "×" + trial.trialRewardInventory.quantity.ToString();
            }
            if (_iconContainer != null)
            {
                InventoryIconView view = InventoryIconView.Create(_iconContainer);
                view.UpdateData(trial.trialRewardInventory);
            }
        }

        public void Clear()
        {
            _title.SetActive(false);
            _clear.SetActive(false);
            _received.SetActive(false);
            _num.SetActive(false);
            _iconContainer.SetActive(false);
            _cover.SetActive(false);
        }

        public void PreparePlay()
        {
            _clear.SetActive(false);
            _received.SetActive(false);
        }

        public Tween Play(float delay = 0)
        {
            // A running animation is stopped first, so two sequences never drive the same widgets.
            if (_tween != null) _tween.Kill();

            _cover.alpha = 0;
            _cover.SetActive(true);

            // The stamp starts at zero scale so that the tween below grows it to full size.
            _clear.transform.localScale = Vector3.zero;
            _clear.SetActive(true);

            var seq = DOTween.Sequence();
            // The cover rises to half alpha over 0.3 s, and then a separate fade back to zero
            // starts from OnComplete. That fade is not part of seq, so it runs on its own after
            // seq ends.
            seq.Insert(delay, DOTween.ToAlpha(() => _cover.color, color => _cover.color = color, 0.5f, 0.3f).SetEase(Ease.InExpo).OnComplete(() =>
            {
                DOTween.ToAlpha(() => _cover.color, color => _cover.color = color, 0, 0.3f).SetEase(Ease.Linear);
            }));
            seq.Insert(delay, _clear.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InExpo).OnComplete(() =>
            {
                SoundPlayer.instance.PlaySe(SoundPlayer.SeType.se_ok_m);
            }));
            _tween = seq;
            return seq;
        }

        public void Complete()
        {
            if(_tween != null)_tween.Complete();
        }
    }
}
