/*
 * Fills one schedule row with the box name, expiry date, reward icon, reward name, quantity and
 * remaining days. The label texts from the prefab act as format strings, so once Initialize has
 * run, their placeholders are gone.
 */
namespace Game.Scene.Luckybox {
	using Game.Scene.UI;
	using Master.Entity;
	using global::Network.Api;
	using UnityEngine;

	public class LuckyboxScheduleItemView : MonoBehaviour {
		[SerializeField] private UILabel _name;
		[SerializeField] private UILabel _expire;
		[SerializeField] private UILabel _remainDays;
		[SerializeField] private UIWidget _iconAnchor;
		[SerializeField] private UILabel _itemName;
		[SerializeField] private UILabel _itemCount;

		public void Initialize(UserLuckyBox user_lucky_box,LuckyBoxReward reward,int total) {
			_name.text = reward.LuckyBox.name;
			_expire.text = string.Format(_expire.text, Game.Utility.DateUtility.GetDateTimeStringMD(user_lucky_box.expire_at - 1));

			var icon = InventoryIconView.Create(_iconAnchor);
			var inventory = new Model.Proxy.InventoryProxy(reward);
			icon.Initialize(inventory, null);
			_itemName.text = inventory.name;
			_itemCount.text = string.Format(_itemCount.text, inventory.quantity);

			// Remaining days equals total rewards minus login_days; for example, 7 rewards and 3
			// logins shows 4.
			_remainDays.text = string.Format(_remainDays.text, total - user_lucky_box.login_days);
		}
	}
}
