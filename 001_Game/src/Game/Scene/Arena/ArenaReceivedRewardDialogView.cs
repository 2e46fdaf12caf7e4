/*
 * Modal that lists the rewards the player has already received and their tier, with a single close
 * button.
 */
using Engine.Common;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using UnityEngine;

namespace Game.Scene.Arena
{
    public class ArenaReceivedRewardDialogView : DialogView
    {
        [SerializeField]
        private UILabel _tier;

        [SerializeField]
        private InteractionView _closeButton;

        [SerializeField]
        private UIGrid _grid;

        /// <summary>
        /// Loads the prefab from Resources on every call, instantiates it and fills it before
        /// returning.
        /// </summary>
        public static ArenaReceivedRewardDialogView Create(ArenaOpenProxy model)
        {
            var path = "Scene/Arena/ArenaReceivedRewardDialog";

            var loadObject = Resources.Load<ArenaReceivedRewardDialogView>(path);

            var instance = Instantiate(loadObject);

            instance.Init(model);

            return instance;
        }

        public void Init(ArenaOpenProxy model)
        {
            _tier.text = model.rewardReceivedUserArenaProxy.tierName;

            // Each old child is unparented before Destroy because Destroy takes effect only at the
            // end of the frame, and Reposition below would otherwise still lay out those children.
            foreach(var child in _grid.GetChildList())
            {
                child.parent = null;

                Destroy(child.gameObject);
            }

            foreach(var inventory in model.rewardReceivedList)
            {
                var summaryTextView = ItemSummaryTextView.Create(_grid.gameObject, inventory);
            }

            // Runs after all item rows are created so the grid places them together.
            _grid.Reposition();

            _closeButton.tappedAction += OnYes;
        }

        private void OnYes(InteractionView obj)
        {
            Submit(new ConfirmDialogResult(true));
        }

        /// <summary>
        /// The back key taps the close button, so it submits the same result as closing.
        /// </summary>
        public override void OnBack()
        {
            _closeButton.Tap();
        }
    }
}
