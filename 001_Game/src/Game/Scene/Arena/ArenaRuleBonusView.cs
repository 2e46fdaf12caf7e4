/*
 * One bonus row with a name and a points label, set from a bonus proxy or from two strings.
 */
using DG.Tweening;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using UnityEngine;

namespace Game.Scene.Arena
{
    public class ArenaRuleBonusView : InteractionView
    {
        [SerializeField]
        private UILabel _name;

        [SerializeField]
        private UILabel _point;

        /// <summary>
        /// Writes the bonus's name and its points as text; missing labels are skipped.
        /// </summary>
        public void Init(ArenaRuleBonusProxy bonus)
        {
            if(_name != null)
            {
                _name.text = bonus.name;
            }

            if (_point != null)
            {
                _point.text = bonus.points.ToString();
            }
        }

        /// <summary>
        /// Used for rows that have no bonus proxy, such as the base and unit rows in
        /// ArenaResultView.
        /// </summary>
        public void Init(string name, string point)
        {
            if (_name != null)
            {
                _name.text = name;
            }

            if (_point != null)
            {
                _point.text = point;
            }
        }
    }
}
