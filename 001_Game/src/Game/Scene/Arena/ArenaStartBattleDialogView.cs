/*
 * Confirmation modal shown before an arena battle, comparing the entry count now with the count
 * after paying the cost. It writes the question and caution texts and submits true from OK or
 * false from Cancel or the back key.
 */
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.Arena
{
    public class ArenaStartBattleDialogView : DialogView
    {
        [SerializeField]
        private UILabel _text;

        [SerializeField]
        private InteractionView _okButton;

        [SerializeField]
        private InteractionView _cancelButton;

        [SerializeField]
        private CountGaugeView _beforeStamina;

        [SerializeField]
        private CountGaugeView _afterStamina;

        [SerializeField]
        private UILabel _staminaName;

        [SerializeField]
        private UILabel _caution;

        /// <summary>
        /// Loads the prefab from Resources on every call, instantiates it and initialises it from
        /// the given proxy.
        /// </summary>
        public static ArenaStartBattleDialogView Create(UserArenaProxy model)
        {
            var path = "Scene/Arena/ArenaStartBattleDialog";

            var loadObject = Resources.Load<ArenaStartBattleDialogView>(path);

            var instance = Instantiate(loadObject);

            instance.Init(model);

            return instance;
        }

        public void Init(UserArenaProxy model)
        {
            // The before gauge shows current stamina; the after gauge shows stamina minus
            // staminaCost, e.g. 3 and 1 give 3 and 2, both against maxStamina.
            UpdateStaminaView(model.stamina, model.maxStamina, _beforeStamina);

            UpdateStaminaView(model.stamina - model.staminaCost, model.maxStamina, _afterStamina);

            var staminaLabel = "エントリー回数";

            _staminaName.text = staminaLabel;

            // The cost is built into the question text, so the shown number always matches the
            // cost used for the after gauge.
            _text.text = staminaLabel + "を" + model.staminaCost.ToString() + "消費して対戦しますか？";

            _caution.text = staminaLabel + "はプレイ開始時に消費されます。";

            _okButton.tappedAction += this.OnYes;
            _cancelButton.tappedAction += this.OnNo;
        }

        /// <summary>
        /// The callback passed to Set scales each object it receives to 0.3 of its size.
        /// </summary>
        private void UpdateStaminaView(int stamina, int maxStamina, CountGaugeView staminaView)
        {
            staminaView.Set(stamina, maxStamina, (obj) =>
            {
                obj.transform.localScale = Vector3.one * 0.3f;
            });
        }

        private void OnYes(InteractionView obj)
        {
            Submit(new ConfirmDialogResult(true));
        }

        private void OnNo(InteractionView obj)
        {
            Submit(new ConfirmDialogResult(false));
        }

        /// <summary>
        /// Routing the back key through the cancel button makes it submit false via OnNo.
        /// </summary>
        public override void OnBack()
        {
            _cancelButton.Tap();
        }
    }
}
