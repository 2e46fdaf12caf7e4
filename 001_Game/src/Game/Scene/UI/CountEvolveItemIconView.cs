/*
 * Puts a UserItemIconSmallView under a count label. The wrapper prefab is instantiated, and a
 * child small icon is created under it, given the item, given the wrapper as its inputTransfer,
 * and activated. The model, Enable and Disable all go to that child, so Create or Initialize must
 * have run first.
 */
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity;
using UnityEngine;
using Engine.Common;

namespace Game.Scene.UI
{
	public class CountEvolveItemIconView : InteractionView, IInventoryIconView<global::Network.Api.UserItem>
	{
		[PrefabReference]
		[SerializeField]
		private UserItemIconSmallView _iconPrefab = null;
		[SerializeField]
		private UILabel _countLabel = null;

		private UserItemIconSmallView _icon;

		public global::Network.Api.UserItem model { get { return _icon.model; } }
		public static CountEvolveItemIconView CreateSmall()
		{
			return PrefabInstantiate.Create<CountEvolveItemIconView>("Scene/UI/InventoryIcon/CountUserItemIconSmall", null);
		}

		public static CountEvolveItemIconView CreateSmall(global::Network.Api.UserItem user_item, int count, TaskExecutor te)
		{
			return Create(user_item, count, te);
		}

		private static CountEvolveItemIconView Create(global::Network.Api.UserItem user_item, int count, TaskExecutor te)
		{
			var clone = CreateSmall();
			// Adding a char to a string joins them, so a count of 3 gives "×3".
			clone._countLabel.text = '\u00d7' + count.ToString();
			clone._icon = UserItemIconSmallView.Create();
			clone._icon.ResetTo(clone.transform);
			clone._icon.Initialize(user_item, te);
			clone._icon.inputTransfer = clone;
			clone._icon.SetActive(true);
			return clone;

		}

		public void Initialize(global::Network.Api.UserItem inventory, TaskExecutor te = null)
		{
			// The count comes from inventory.num here, and any previous child icon is destroyed
			// before a new one is made.
			_countLabel.text = '\u00d7' + inventory.num.ToString();
			if (null != _icon)
			{
				GameObject.Destroy(_icon.gameObject);
			}

			_icon = UserItemIconSmallView.Create();
			_icon.ResetTo(transform);
		    _icon.Initialize(inventory, te);
			_icon.inputTransfer = this;
			_icon.SetActive(true);
		}

		public void ResetTo(Transform parent)
		{
			transform.ResetTo(parent);
		}

		public void ResetTo(Transform parent, Vector2 offset)
		{
			transform.ResetTo(parent);
			// After the reset, the offset's x and y are added to the local position, leaving z
			// unchanged.
			transform.localPosition += new Vector3(offset.x, offset.y, 0.0f);
		}

		public void ShowDetail()
		{
		}

		public void Disable()
		{
			_icon.Disable();
		}

		public void Enable()
		{
			_icon.Enable();
		}
	}
}
