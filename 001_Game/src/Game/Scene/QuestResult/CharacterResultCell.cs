/*
 * Shows one character's name, level, icon and experience gauge on the result screen, and animates
 * the gauge from the ratio before the quest to the ratio after it. Init draws the level and gauge
 * from the before state, but the name and icon from the after state. Play passes both ratios, the
 * levelUp flag and two level callbacks to ExpResultGauge, which drives the animation.
 */
using UnityEngine;
using Engine.Platforms.Unity;
using Game.Scene.UI;
using Game.Model.Proxy;
using Game.Scene.Chara;
using DG.Tweening;
using Engine.Sound;
using Engine.Common;

namespace Game.Scene.QuestResult
{
    public class CharacterResultCell : ContentsView
    {
        [SerializeField]
        UILabel _name;
        [SerializeField]
        UILabel _level;
        [SerializeField]
        UIWidget _iconContainer;
        [SerializeField]
        ExpResultGauge _gauge;

        CharacterIconView _characterIcon;
        CharacterStatusData _characterStatus;

        public CharacterResultCell()
        {
        }

        void Start()
        {
        }

        public void Init(CharacterStatusData characterStatus)
        {
            _characterStatus = characterStatus;
            // With null data nothing is filled, and Play later returns an empty sequence.
            if (characterStatus == null)
            {
                return;
            }

            UserCharacterProxy before = characterStatus.before;
            UserCharacterProxy after = characterStatus.after;

            if (_name != null)
            {
                _name.text = after.name;
            }

            if (_level != null)
            {
                // The label starts at the old level and is raised only by the callbacks set up in
                // Play.
                _level.text = before.level.ToString();
            }

            _characterIcon = CharacterIconView.Create(_iconContainer.gameObject);
            _characterIcon.UpdateData(after);

            if (_gauge != null)
            {
                _gauge.Init(_characterStatus.beforeExpRatio);
            }
        }

        public Tween Play()
        {
            if (_gauge == null || _characterStatus == null)
                return DOTween.Sequence();

            UserCharacterProxy before = _characterStatus.before;
            UserCharacterProxy after = _characterStatus.after;

            // This starts at the old level and is captured by onBurst, so each burst counts up
            // from there; for example, level 5 with two bursts shows 6 and then 7.
            int afterLevel = before.level;
            System.Action onLevelUp = () =>
            {
                // Sets the label straight to the final level.
                if (_level != null)
                {
                    _level.text = after.level.ToString();
                }
            };

            System.Action onBurst = () =>
            {
                if (_level != null)
                {
                    afterLevel++;
                    _level.text = afterLevel.ToString();
                    // The label shrinks to nothing and pops back with OutBack overshoot, along
                    // with particles and the overflow sound.
                    _level.transform.localScale = Vector3.zero;
                    _level.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
                    _level.GetComponent<WidgetParticleEmitter>().Set();
                    SoundPlayer.instance.PlaySe(SoundPlayer.SeType.se_bar_overflow);
                }
            };

            return _gauge.Play(_characterStatus.beforeExpRatio, _characterStatus.afterExpRatio,
                _characterStatus.levelUp, onLevelUp, onBurst);
        }
    }
}
