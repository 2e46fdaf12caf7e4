/*
 * Extends CharacterConvertProxy, which gets the whole present-take response, and turns each
 * non-null overflow reward item into an entry in overflowList.
 */
using System.Collections.Generic;

namespace Game.Model.Proxy {
	public class PresentTakeProxy : CharacterConvertProxy {
		public List<InventoryProxy> overflowList = new List<InventoryProxy>();

		public PresentTakeProxy(global::Network.Api.PresentTakeResponse response)
			: base(response) {
			// When the response has no overflow items, overflowList stays empty.
			if (response.overflow_reward_items.IsNullOrEmpty()) {
				return;
			}

			foreach (var presentReward in response.overflow_reward_items) {
				if (presentReward == null) {
					continue;
				}
				overflowList.Add(new InventoryProxy(presentReward));
			}
		}
	}
}
