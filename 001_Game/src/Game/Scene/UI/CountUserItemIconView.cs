/*
 * Shows a user item as a large icon with a "×count" label. The icon is a UserItemIconLargeView
 * created at run time under this view's transform, and its input is forwarded to this view through
 * inputTransfer. The model, Disable and Enable members all delegate to that child icon, so they
 * only work after Initialize or the static Create path has built it. ShowDetail opens a material
 * detail dialog for the current model and pops the dialog when its callback fires.
 */
using UnityEngine;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Common;
using Engine.Platforms;

// アイテムとその数を表示する、アセットを持たないアイテム（消費財）
namespace Game.Scene.UI
{
	public class CountUserItemIconView : InteractionView, IInventoryIconView<global::Network.Api.UserItem>
	{
		[PrefabReference,SerializeField] UserItemIconLargeView _iconPrefab;
		[SerializeField] UILabel _countLabel;

		UserItemIconLargeView _icon;

		public global::Network.Api.UserItem model{
			get{
				return _icon.model;
			}
		}

		public static CountUserItemIconView CreateLarge()
		{
			CountUserItemIconView result = PrefabInstantiate.Create<CountUserItemIconView>("Scene/UI/InventoryIcon/CountUserItemIconLarge");
			return result;
		}

		/// <summary>
		/// The label is built from the count argument, not from user_item.num, so passing 3 shows
		/// "×3" whatever the item holds; Initialize reads inventory.num instead.
		/// </summary>
		public static CountUserItemIconView CreateLarge(global::Network.Api.UserItem user_item, int count, TaskExecutor te)
		{
			return Create (user_item, count, te);
		}




		static CountUserItemIconView Create(global::Network.Api.UserItem user_item, int count, TaskExecutor te)
		{
			CountUserItemIconView result = CreateLarge ();
			result._countLabel.text = "×" + count.ToString();
			result._icon = UserItemIconLargeView.Create ();
			result._icon.ResetTo (result.transform);
			result._icon.Initialize (user_item, te);
			result._icon.inputTransfer = result;
			result._icon.SetActive (true);
			return result;
		}

		/// <summary>
		/// An existing child icon is reused, so a repeat call points the same icon at the new item
		/// instead of creating a second one under this view.
		/// </summary>
		public void Initialize(global::Network.Api.UserItem inventory, TaskExecutor te = null)
		{
			_countLabel.text = ("×" + inventory.num.ToString());
			if(null == _icon)
			{
				_icon = UserItemIconLargeView.Create ();
			}
			_icon.ResetTo (transform);
			_icon.Initialize (inventory, te);
			_icon.inputTransfer = this;
			_icon.SetActive (true);
			return;
		}

		public void ResetTo(Transform parent)
		{
			transform.ResetTo (parent);
			return;
		}

		/// <summary>
		/// The offset is added after ResetTo in the parent's local space: offset (10, -5) moves the
		/// view 10 units right and 5 units down from the position ResetTo leaves.
		/// </summary>
		public void ResetTo(Transform parent, Vector2 offset)
		{
			transform.ResetTo (parent);
			transform.localPosition += new Vector3 (offset.x, offset.y, 0);
		}

		public void ShowDetail()
		{
			MaterialDetailDialogView dialog = MaterialDetailDialogView.Create();
			dialog.Initialize (model);
			DialogStack.instance.PushInstance (dialog, (obj) => 
				{
					DialogStack.instance.Pop ();
				});		
		}

		public void Disable()
		{
			_icon.Disable ();
		}

		public void Enable()
		{
			_icon.Enable ();
		}
	}
}
