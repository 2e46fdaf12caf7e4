/*
 * One drop reward slot on the result screen. A closed box, whose sprite marks rare drops, hides
 * the reward icon until ShowTween shrinks the box away and pops the icon in. Init must run first,
 * because it hides the content and builds the icon with a frame sprite chosen by
 * GetBaseSpriteName.
 */
using UnityEngine;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.UI;
using DG.Tweening;
using Engine.Common;
using Engine.Sound;

namespace Game.Scene.QuestResult
{
    public class DropListCell : Engine.Platforms.Unity.NGUI.InteractionView
    {
        [SerializeField]
        UISprite _box;

        [SerializeField]
        UIWidget _content;

        [SerializeField]
        UIWidget _iconContainer;

        public void Init(DropRewardProxy inventoryProxy)
        {
            if (_content != null)
            {
                // The content stays invisible until ShowTween sets its alpha back to 1.
                _content.alpha = 0;
            }
            if (_box != null)
            {
                if (inventoryProxy.isRare)
                {
                    _box.spriteName = "dummy_drop_item_rare";
                }
                else
                {
                    _box.spriteName = "dummy_drop_item_normal";
                }
            }
            if (_iconContainer != null)
            {
                var view = InventoryIconView.CreateCountable2(_iconContainer);
                view.UpdateData(inventoryProxy);
                view.SetBaseSprite(this.GetBaseSpriteName(inventoryProxy));
            }
        }

        public string GetBaseSpriteName(DropRewardProxy inventoryProxy)
        {
            object o = inventoryProxy.inventory;
            // Only ITEM drops with an inventory object are inspected, and for those the inventory
            // is cast to Master.Entity.Item. Every other case gets the plain frame.
            if (inventoryProxy.type != InventoryProxy.InventoryType.ITEM || o == null)
            {
                return ("frm_list_item_s");
            }
            else if (((Master.Entity.Item)(o)).type == Master.Entity.ItemType.CHARACTER_POINT)
            {
                // Character-point items get their own frame; all other items get the plain one.
                return "frm_list_item_s3";
            }
            else
            {
                return "frm_list_item_s";
            }
        }

        public void Play()
        {
            // The returned tween is dropped, so this cell cannot complete it later.
            ShowTween();
        }

        public Tween ShowTween()
        {
            if (_content == null || _box == null)
                return DOTween.Sequence();
            // The sound plays when the sequence starts, not when it is created.
            var seq = DOTween.Sequence().OnStart(() =>
            {
                SoundPlayer.instance.PlaySe(SoundPlayer.SeType.se_ok_s);
            });

            _box.transform.localScale = Vector3.one;

            _content.alpha = 1;
            _content.transform.localScale = Vector3.zero;

            // The box shrinks over 0.1 s, and then the content grows with overshoot over 0.2 s,
            // for 0.3 s in total.
            seq.Append(_box.transform.DOScale(Vector3.zero, 0.1f).SetEase(Ease.OutQuad));
            seq.Append(_content.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack));
            return seq;
        }
    }
}
