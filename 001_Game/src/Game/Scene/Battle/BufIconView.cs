/*
 * An interactive icon that carries an instantState. Awake calls HideDescription and hooks press
 * and release handlers, with release calling HideDescription again.
 */
using Engine.Platforms.Unity.NGUI;
using UnityEngine;

namespace Game.Scene.Battle
{
    public class BufIconView : InteractionView
    {
        [HideInInspector]
        public UnitStatusCellData.InstantState instantState;
        [SerializeField] UISprite frame;
        [SerializeField] UILabel text;

        private void HideDescription()
        {
        }

        // Use this for initialization
        private void Awake()
        {
            HideDescription();
            pressedAction += (obj) =>
            {
            };
            releasedAction += (obj) =>
            {
                HideDescription();
            };
        }

    }
}
