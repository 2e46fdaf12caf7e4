/*
 * Fills the name, flavor, level and progress labels, the progress slider and a grid of reward
 * icons from one hunter task. Any serialized widget reference that is missing is skipped. A null
 * task returns early, so the widgets keep showing the previous task.
 */
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.HuntersGuild
{
    public class HunterTaskView : BaseBehaviour
    {
        [SerializeField]
        private UILabel _name = null;

        [SerializeField]
        private UILabel _flavor = null;

        [SerializeField]
        private UILabel _level = null;

        [SerializeField]
        private UILabel _progress = null;

        [SerializeField]
        private UISlider _slider = null;

        [SerializeField]
        private UIWidget _rewardContainer = null;

        [SerializeField]
        private UIGrid _grid = null;

        private UserHunterTaskProxy _userHunterTaskProxy = null;

        public void Init(UserHunterTaskProxy userHunterTaskProxy)
        {
            _userHunterTaskProxy = userHunterTaskProxy;

            if (_userHunterTaskProxy == null)
            {
                return;
            }

            if (_name != null)
            {
                _name.text = _userHunterTaskProxy.name;
            }

            if (_flavor != null)
            {
                _flavor.text = _userHunterTaskProxy.flavor;
            }

            if (_level != null)
            {
                _level.text = _userHunterTaskProxy.level.ToString();
            }

            if (_progress != null)
            {
                // Shows the number of cleared quests over the total, so 3 cleared of 5 reads
                // "3/5".
                _progress.text = $"{_userHunterTaskProxy.questClearCount}/{_userHunterTaskProxy.questCount}";
            }

            if (_slider != null)
            {
                // Float division gives the fill ratio, so 3 of 5 is 0.6. A questCount of 0 yields
                // NaN or infinity here.
                _slider.value = (float)_userHunterTaskProxy.questClearCount / (float)_userHunterTaskProxy.questCount;
            }

            if (_rewardContainer != null && _grid != null)
            {
                // Each call creates one new icon per reward inventory under the container. This
                // method removes no icons left from earlier calls.
                foreach (var proxy in _userHunterTaskProxy.inventoriesProxy.inventoryList)
                {
                    var icon = InventoryIconView.CreateCountable2( _rewardContainer);
                    icon.UpdateData(proxy);
                    // Tapping a reward icon opens that item's material detail dialog.
                    icon.tappedAction += icon.ShowMaterialDetailDialog;
                }
                // The grid is laid out once, after all icons have been added.
                _grid.Reposition();
            }

        }
    }
}
