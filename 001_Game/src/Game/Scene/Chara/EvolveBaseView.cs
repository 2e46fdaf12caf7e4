/*
 * Shows the evolution screen: current parameters next to those from character.GetEvolved(), and an
 * item container given the character and the evolve callback. Init passes the callback once and
 * then draws. UpdateView can be called again to redraw for a changed character. The animation
 * coroutines wait on the container's matching animations.
 */
using System;
using System.Collections;
using UnityEngine;

using Game.Scene.Equipment;

using Game.Model.Proxy;

namespace Game.Scene.Chara {

    public class EvolveBaseView : Game.Scene.UI.ContentsView {

        [SerializeField]
        private ParameterSummaryView _paramView = null;

        [SerializeField]
        private EvolveItemContainer _evolveItemContainer = null;
        public void Init(UserCharacterProxy character, Action onTapEvolve) {
            this._evolveItemContainer.Initialize(onTapEvolve);
            this.UpdateView(character);
        }

        public void UpdateView(UserCharacterProxy character) {
            this._paramView.SetCurrent(character);
            this._paramView.SetUpdated(character.GetEvolved());

            this._evolveItemContainer.SetCharacter(character);
        }

        public IEnumerator AnimationBefore(UITexture actor_tex) {
            yield return this._evolveItemContainer.AnimationBefore(actor_tex);
        }

        public IEnumerator AnimationAfter(UITexture actor_tex) {
            yield return this._evolveItemContainer.AnimationAfter(actor_tex);
        }
    }
}
