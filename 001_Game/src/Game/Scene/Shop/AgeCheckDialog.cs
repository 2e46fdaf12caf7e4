/*
 * Asks the player for an age band before buying. Each of three buttons submits a result carrying
 * its AgeType, and the back button submits UNKNOWN. Create instantiates the prefab, Awake attaches
 * the handlers, and the choice reaches the caller through the base DialogView's Submit.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Network.Api;
using Game.Model.Proxy;
using UnityEngine;

namespace Game.Scene.Shop
{
    public class AgeCheckDialog : DialogView
    {
        public class AgeCheckDialogResult : DialogResult
        {
            /// <summary>
            /// Not set anywhere in this dialog, so results created here keep the default 0.
            /// </summary>
            public int limit;
            public AgeType age;
            public AgeCheckDialogResult(AgeType age)
            {
                this.age = age;
            }
        }

        [SerializeField]
        private InteractionView _backBtn;

        [SerializeField]
        private InteractionView _age1Button;

        [SerializeField]
        private InteractionView _age2Button;

        [SerializeField]
        private InteractionView _age3Button;

        public static AgeCheckDialog Create()
        {
            return PrefabInstantiate.Create<AgeCheckDialog>("Scene/Shop/AgeCheckDialog");
        }

        private void Awake()
        {
            // Going back is reported as UNKNOWN, so a caller can tell that no band was chosen.
            _backBtn.tappedAction += (obj) => {
                Submit(new AgeCheckDialogResult(AgeType.UNKNOWN));
            };

            _age1Button.tappedAction += (obj) => {
                Submit(new AgeCheckDialogResult(AgeType.UNDER_16));
            };

            _age2Button.tappedAction += (obj) => {
                Submit(new AgeCheckDialogResult(AgeType.UNDER_20));
            };

            _age3Button.tappedAction += (obj) => {
                Submit(new AgeCheckDialogResult(AgeType.OVER_20));
            };
        }

        /// <summary>
        /// The system back action taps the back button, so it yields the same UNKNOWN result as
        /// tapping it.
        /// </summary>
        public override void OnBack()
        {
            _backBtn.Tap();
        }
    }
}
