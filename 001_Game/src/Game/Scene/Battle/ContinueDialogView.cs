/*
 * Continue dialog for a failed quest. It shows the currency held now, the amount left after paying
 * the continue cost, the number of continues remaining, and a copy of the dropped-item view built
 * from the quest history. Create instantiates the prefab, and Set fills it in and attaches the
 * caller's OK and Cancel callbacks to the buttons. OnBack, OnUnder and OnPeek are overridden to do
 * nothing, so the back action does not dismiss this dialog.
 */
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Quest;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace Game.Scene.Battle
{
    /// <summary>
    /// クエスト失敗時のコンティニューダイアログ View
    /// </summary>
    public class ContinueDialogView : DialogView
    {
        [SerializeField] InteractionView _buttonOK = default;
        [SerializeField] InteractionView _buttonCancel = default;
        [SerializeField] UILabel _labelCurrentHC = default;
        [SerializeField] UILabel _labelAfterHC = default;

        [SerializeField] GameObject _droppedItemViewRoot = default;
        [SerializeField] DroppedItemView _droppedItemView = default;

        [SerializeField] GameObject _collider = default;

        [SerializeField] UILabel _labelInfo = default;
        [SerializeField] UILabel _labelRemain = default;

        DroppedItemView _droppedItemViewInstance;

        public static ContinueDialogView Create()
        {
            var result = PrefabInstantiate.Create<ContinueDialogView>("Scene/Battle/BattleContinueDialogView", null);
            return result;
        }

        public void Set(
            int continueRemain,
            QuestHistoryDescriptor history,
            int currentHC,
            System.Action onPushOK,
            System.Action onPushCancel)
        {
            // The cost is read from the master constants on every call. For example, currentHC 100
            // with cost 30 shows 70; with currentHC 20 the label shows -10, because nothing here
            // checks the balance.
            var gimmickHC = Master.Consts.GetByName("QUEST_BATTLE_CONTINUE_COST").value_int;

            // Clones the template view under its root and resets local position and scale so the
            // copy sits at the root's origin. Each call to Set adds another copy and another
            // handler on each button, so one call per dialog gives one callback per tap.
            _droppedItemViewInstance = GameObject.Instantiate(_droppedItemView.gameObject, _droppedItemViewRoot.transform).GetComponent<DroppedItemView>();
            _droppedItemViewInstance.transform.localPosition = Vector3.zero;
            _droppedItemViewInstance.transform.localScale = Vector3.one;

            _droppedItemViewInstance.Initialize(history);

            _labelCurrentHC.text = currentHC.ToString();
            _labelAfterHC.text = (currentHC - gimmickHC).ToString();

            _buttonOK.tappedAction += (obj) =>
            {
                // コールバックを呼び出す
                onPushOK();
            };


            _buttonCancel.tappedAction += (obj) =>
            {
                onPushCancel();
            };


            // Hides the collider object while the dialog is open.
            _collider.SetActive(false);


            // Builds the message from the same cost that produced the after-payment figure, so the
            // two always agree.
            _labelInfo.text = $"精霊石を{gimmickHC}個消費して\nコンティニューしますか？";
            _labelRemain.text = "あと" + continueRemain + "回コンティニューができます。";

            return;
        }

        public override System.Collections.IEnumerator OnUnder()
        {
            yield break;
        }

        public override System.Collections.IEnumerator OnPeek()
        {
            yield break;
        }

        public override void OnBack()
        {
            // Back does nothing, so the player has to choose OK or Cancel.
            return;
        }
    }
}
