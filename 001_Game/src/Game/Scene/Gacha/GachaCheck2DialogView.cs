/*
 * Extends the first confirmation dialog with free gem rows, and its hiding Create loads its own
 * prefab.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using UnityEngine;

namespace Game.Scene.Gacha
{
    public class GachaCheck2DialogView : GachaCheck1DialogView
    {
        [SerializeField] UILabel _freeCostLabel;
        [SerializeField] UILabel _freeBeforeLabel;
        [SerializeField] UILabel _freeAfterLabel;
        [SerializeField] UILabel _alertLabel;

        public static new GachaCheck2DialogView Create()
        {
            return PrefabInstantiate.Create<GachaCheck2DialogView>("Scene/Gacha/GachaCheck2Dialog", null);
        }

        public override void Initialize(GachaCourseProxy proxy)
        {
            // The base check runs first, so a shortfall in paid gems, items or free gems leaves
            // submit off. The free rows are filled whatever the cost type.
            base.Initialize(proxy);

            _freeCostLabel.text = string.Format(_freeCostLabel.text, Constants.freeGemName);
            _freeBeforeLabel.text = proxy.beforeFreeGem.ToString();
            _freeAfterLabel.text = proxy.afterFreeGem.ToString();

            _alertLabel.text = string.Format(_alertLabel.text, Constants.gemName);
            // A negative free gem balance disables submit in the same way as the paid check.
            if (proxy.afterFreeGem < 0)
            {
                submitEnable = false;
                _lessAlertLabel.gameObject.SetActive(true);
            }
        }
    }
}
