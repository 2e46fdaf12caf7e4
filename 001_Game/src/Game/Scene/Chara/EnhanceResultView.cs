/*
 * Shows the enhancement result as either the normal or the bonus variant. Awake finds the UICamera
 * under the parent UIRoot. ShowView disables that camera while the result is up and HideView
 * enables it again, so the two calls come in pairs.
 */
using Engine.Platforms.Unity;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.Chara {

    public class EnhanceResultView : ContentsView {

        [SerializeField]
        private GameObject _normal = null;
        [SerializeField]
        private GameObject _bonus = null;

        private UICamera _camera;

        public void Init() {
            this._normal.gameObject.SetActive(false);
            this._bonus.gameObject.SetActive(false);
        }

        protected override void Awake() {
            base.Awake();

            if (null == this._camera) {
                this._camera = base.GetComponentInParent<UIRoot>().GetComponentInChildren<UICamera>();
            }
        }

        public void ShowView(bool isBonus = false) {

            this._normal.gameObject.SetActive(!isBonus);
            this._bonus.gameObject.SetActive(isBonus);

            this.gameObject.SetActive(true);
            this._camera.enabled = false;
            this.Show();
        }

        public void HideView() {
            this.Hide(true);
            this._camera.enabled = true;
            this.gameObject.SetActive(false);
        }
    }
}
