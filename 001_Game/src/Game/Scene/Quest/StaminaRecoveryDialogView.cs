/*
 * Offers to refill stamina by buying, with gems, the shop item whose item is of type
 * STAMINA_RECOVERY. RecoverySequence is the entry coroutine. It finds that shop item, shows a
 * notice instead when stamina is already full, and builds the dialog and calls Initialize. It then
 * either offers the shop when gems are short or, on confirmation, runs Connection to send the
 * purchase request. Each step pushes a dialog on DialogStack, pops it in the result callback, and
 * polls a local done flag every frame until that callback has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Platforms.Unity;
using UnityEngine;
using Engine.Common;
using Game.Model.Proxy;
using Master;
using Engine.Platforms.Unity.NGUI.Dialog;
using Master.Entity;
using SceneTree;
using Network.Api;
using Game.Network;
using Game.Scene.UI;
using Game.Utility;

namespace Game.Scene.Quest
{
    /// <summary>
    /// <para> StaminaRecoveryDialogViewクラス </para>
    /// <para> クラス機能 : スタミナ回復ダイアログ </para>
    /// </summary>
    public class StaminaRecoveryDialogView : CommonConfirmDialogView
    {
        // -------- field --------

        [SerializeField]
        private UILabel _submitText;    // ボタンHCテキスト

        [SerializeField]
        private GameObject _valid;  // 通常
        [SerializeField]
        private UILabel _hcBefore;      // 利用前HC

        [SerializeField]
        private UILabel _hcAfter;       // 利用後HC

        [SerializeField]
        private GameObject _invalid;    // HC不足
        [SerializeField]
        private UILabel _hcCurrent;     // 保有HC

        [SerializeField]
        private UILabel _confirmText;   // 確認用テキスト
        [SerializeField]
        private List<UILabel> _replaceTargets;      // 置き換え対象

        // -------- public --------

        /// <summary>
        /// 生成
        /// </summary>
        private static StaminaRecoveryDialogView Create()
        {
            return Engine.Platforms.Unity.PrefabInstantiate.Create<StaminaRecoveryDialogView>("Scene/Quest/StaminaRecoveryDialog");
        }

        /// <summary>
        /// 表示~通信を行うシーケンス
        /// </summary>
        public static IEnumerator RecoverySequence(MonoBehaviour coroutine_executor, bool isShort = false, Action on_complete = null)
        {
            // This is only an existence check; the list is not used further.
            var stamina_recovery_items = Master.Items.GetByType(ItemType.STAMINA_RECOVERY);
            if (stamina_recovery_items.Count == 0)
            {
                Debug.LogError("行動力回復アイテムがItemsに定義されていません");
                yield break;
            }

            // The first shop item of type ITEM whose item master is STAMINA_RECOVERY is the one
            // sold. Initialize repeats this search to get the price.
            var listShopItem = Master.ShopItems.GetByItem1Type(Master.Entity.ShopItemType.ITEM);
            ShopItem shopItem = null;
            foreach (var itemInfo in listShopItem)
            {
                Item itemMaster = Master.Items.GetById(itemInfo.item_1_id);
                if (itemMaster.type == ItemType.STAMINA_RECOVERY)
                {
                    shopItem = itemInfo;
                    break;
                }
            }
            if (shopItem == null)
            {
                Debug.LogError("行動力回復アイテムがShopItmesに定義されていません");
                yield break;
            }

            // A recovery time already in the past is treated as full stamina. The player only sees
            // a notice, and on_complete is not called.
            if(Singleton<UserDataProxy>.instance.user.stamina_recover_time < DateUtility.NowUtcUnixTime())
            {
                bool done = false;
                SingletonBehaviour<DialogStack>.instance.PushGenericNotify(string.Empty,
                                                                    "行動力が最大値なので\n回復することはできません。",
                                                                    (res) =>
                                                                    {
                                                                        SingletonBehaviour<DialogStack>.instance.Pop();
                                                                        done = true;
                                                                    });
                while (!done)
                {
                    yield return null;
                }
                yield break;
            }

            var dialog = Create();
            // Initialize must run before the push, because it writes the texts and its result
            // chooses which branch below handles the answer.
            bool valid = dialog.Initialize(isShort);
            if (!valid)
            {
                bool done = false;
                // When gems are short, yes leaves for the shop scene without calling on_complete,
                // and no calls on_complete.
                SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (res) =>{
                    SingletonBehaviour<DialogStack>.instance.Pop();
                    if (((ConfirmDialogResult)res).isYes)
                    {
                        SingletonBehaviour<SceneProcessor>.instance.Goto("/Shop");
                    }
                    else
                    {
                        if (on_complete != null) on_complete();
                    }
                    done = true;
                });
                while (!done)
                {
                    yield return null;
                }
                yield break;
            }


            {
                bool done = false;
                SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, (res) =>
                {
                    SingletonBehaviour<DialogStack>.instance.Pop();
                    if (((ConfirmDialogResult)res).isYes)
                    {
                        // The purchase runs on the caller's MonoBehaviour. done stays false until
                        // Connection has finished, so the loop below also waits for the request
                        // and its notice.
                        coroutine_executor.StartCoroutine(Connection(shopItem, () =>
                        {
                            done = true;
                        }));
                    }
                    else
                    {
                        done = true;
                    }
                });
                while (!done)
                {
                    yield return null;
                }
            }

            // This is reached both after a purchase and after a refusal in the confirmation
            // dialog.
            if (on_complete != null) on_complete();
        }

        /// <summary>
        /// リクエストを飛ばす
        /// </summary>
        private static IEnumerator Connection(ShopItem shopItem, Action on_complete)
        {
            var req = new ShopItemPurchaseRequest();
            req.shop_item_id = shopItem.id;
            req.price_value = shopItem.price_value;

            bool done = false;
            // The callback given to Request pushes a success notice, and done is set only when
            // that notice is closed.
            yield return Singleton<RequestProcessor>.instance.Request(req, () =>
             {
                 SingletonBehaviour<DialogStack>.instance.PushGenericNotify(string.Empty,
                                                                               "行動力を回復しました。",
                                                                               (res) =>
                                                                               {
                                                                                   SingletonBehaviour<DialogStack>.instance.Pop();
                                                                                   done = true;
                                                                               });

             });
            // On error no notice is pushed, so done is set here to keep the wait below from
            // looping forever.
            if (req.IsError())
            {
                done = true;
            }
            while (!done)
            {
                yield return null;
            }

            // This runs on both success and error. It is not null-checked, so a caller must pass
            // an action.
            on_complete();
        }
        
        /// <summary>
        /// 初期化
        /// </summary>
        public bool Initialize(bool isShort = false)
        {
            var itemList = Master.Items.GetByType(ItemType.STAMINA_RECOVERY);
            var listShopItem = Master.ShopItems.GetByItem1Type(Master.Entity.ShopItemType.ITEM);
            ShopItem shopItem = null;
            foreach(var itemInfo in listShopItem)
            {
                Item itemMaster = Master.Items.GetById(itemInfo.item_1_id);
                if(itemMaster.type == ItemType.STAMINA_RECOVERY)
                {
                    shopItem = itemInfo;
                    break;
                }
            }
            // cost is the price of the shop item found by the same search as in RecoverySequence.
            var cost = shopItem.price_value;

            // 文字列の置き換え
            foreach (var target in _replaceTargets)
            {
                // Each target label's text is used as a format string whose {0} receives the gem
                // name, and the result is written back over it.
                target.text = string.Format(target.text, Constants.gemName);
            }

            // {0} receives the gem name and {1} the cost in N0 format; for example, 1500 becomes
            // "1,500" under an English culture.
            _confirmText.text = System.String.Format(_confirmText.text,
                                                    Constants.gemName,
                                                    cost.ToString("N0"));

            if (!isShort)
            {
                // The line about insufficient stamina is kept only when isShort is true.
                _confirmText.text = _confirmText.text.Replace("行動力が足りません\n", string.Empty);
            }

            // HCが足りているか
            if (Singleton<UserDataProxy>.instance.user.totalGem < cost)
            {
                // When gems are below cost, the confirmation block is hidden, the button text
                // becomes a shop label and the current gems are shown. Returning false sends
                // RecoverySequence into the shop branch.
                _valid.gameObject.SetActive(false);
                _submitText.text = "ショップへ";
                _hcCurrent.text = Singleton<UserDataProxy>.instance.user.totalGem.ToString("N0");
                return false;
            }
            else
            {
                // Otherwise the shortage block is hidden and the balance before and after is
                // shown; for example, 300 gems and a cost of 50 show 300 and 250.
                _invalid.gameObject.SetActive(false);
                _hcBefore.text = Singleton<UserDataProxy>.instance.user.totalGem.ToString("N0");
                _hcAfter.text = (Singleton<UserDataProxy>.instance.user.totalGem - cost).ToString("N0");
                return true;
            }
        }
    }
}
