/*
 * Confirmation dialog shown before a gacha draw. Create loads it from a prefab and Initialize
 * fills it. Initialize turns off submit and shows _lessAlertLabel when the balance after the cost
 * would be negative. The label texts act as format templates that Initialize fills once.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;
using Master.Entity;
using UnityEngine;

namespace Game.Scene.Gacha
{
    public class GachaCheck1DialogView : CommonConfirmDialogView
    {
        //ガシャの名前
        [SerializeField] UILabel _gachaNameLabel = null;

        //確認のテキストラベル
        [SerializeField] UILabel _nofityLabel = null;

        //タイトル
        [SerializeField] UILabel _titleLabel = null;

        //有料ジェムの消費の文字
        [SerializeField] UILabel _payedCostLabel = null;

        //有料ジェムの消費前の表示
        [SerializeField] UILabel _payedBeforeLabel = null;

        //有料ジェムの消費後の表示
        [SerializeField] UILabel _payedAfterLabel = null;

        //不足のアラートのラベル
        [SerializeField] protected UILabel _lessAlertLabel = null;

        public static GachaCheck1DialogView Create()
        {
            return PrefabInstantiate.Create<GachaCheck1DialogView>("Scene/Gacha/GachaCheck1Dialog", null);
        }

        public virtual void Initialize(GachaCourseProxy proxy)
        {
            _gachaNameLabel.text = proxy.model.GachaSpec.name;

            // For a gem cost, the before and after values come from the proxy. For an item cost,
            // the holding comes from the user's item record (0 if none), and after is the holding
            // minus cost_value: holding 2 with a cost of 5 shows -3 and disables submit. With
            // neither cost type, only the gacha name is set.
            if (proxy.costsHc)
            {
                _nofityLabel.text = string.Format(_nofityLabel.text, Constants.gemName, proxy.model.cost_value);
                _titleLabel.text = string.Format(_titleLabel.text, Constants.gemName);

                _payedCostLabel.text = string.Format(_payedCostLabel.text, Constants.payedGemName);
                _payedBeforeLabel.text = proxy.beforePayedGem.ToString();
                _payedAfterLabel.text = proxy.afterPayedGem.ToString();

                // Initialize only ever turns submitEnable off, never back on.
                if (proxy.afterPayedGem < 0)
                {
                    submitEnable = false;
                    _lessAlertLabel.gameObject.SetActive(true);
                }
            }
            else if (proxy.costItem != null)
            {
                var item = proxy.costItem;
                _nofityLabel.text = string.Format(_nofityLabel.text, item.name, proxy.model.cost_value);
                _titleLabel.text = string.Format(_titleLabel.text, item.name);
                var userItem = Singleton<UserDataProxy>.instance.GetUserItemProxy(item.id);
                var cost_count = 0;
                if (userItem != null)
                {
                    cost_count = userItem.userItem.num;
                }
                _payedCostLabel.text = string.Format(_payedCostLabel.text, item.name);
                _payedBeforeLabel.text = cost_count.ToString();
                _payedAfterLabel.text = (cost_count - proxy.model.cost_value).ToString();
                if (cost_count - proxy.model.cost_value < 0)
                {
                    submitEnable = false;
                    _lessAlertLabel.gameObject.SetActive(true);
                }
            }
        }
    }
}
