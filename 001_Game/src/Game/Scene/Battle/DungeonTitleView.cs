/*
 * Shows the dungeon floor name at the start of a battle by fading its panel in and out. Show sets
 * alpha to 0, activates the object, looks up the floor name by floor_id, waits for the delay and
 * then tweens alpha from 0 to 1. Hide tweens alpha from 1 to 0 and deactivates the object
 * afterwards. Each coroutine finishes only when its tween stops playing.
 */
using Engine.Platforms.Unity;
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace Game.Scene.Battle
{
    /// <summary>
    /// バトル中、最初に呼ばれるDungeonTitleの表示関係
    /// </summary>
    public class DungeonTitleView : MonoBehaviour
    {
        [SerializeField] UIPanel _panel = default;
        [SerializeField] UILabel _labelTitle = default;

        public IEnumerator Show(Game.Battle.BattleInitializeData battle_data, float delay = 0f, float duration = 0.5f)
        {
            // Alpha is set to zero before activation so the title does not flash at full opacity
            // during the delay.
            _panel.alpha = 0;
            gameObject.SetActive(true);

            var floor = Master.DungeonFloors.Dictionary[battle_data.dungeonBattle.floor_id];
            _labelTitle.text = floor.floor_name; 

            yield return new SleepCoroutine(delay);

            var tween = DOTween.To(pNewValue => { _panel.alpha = pNewValue; }, 0.0f, 1.0f, duration);
            // Polls once per frame until the tween finishes.
            while(tween.IsPlaying())
            {
                yield return null;
            }
        }

        public IEnumerator Hide(float duration = 0.5f)
        {
            var tween = DOTween.To(pNewValue => { _panel.alpha = pNewValue; }, 1.0f, 0.0f, duration);
            while (tween.IsPlaying())
            {
                yield return null;
            }
            gameObject.SetActive(false);
        }
    }
}
