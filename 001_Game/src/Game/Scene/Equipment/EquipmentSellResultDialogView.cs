/*
 * Notification dialog that shows a single value, loaded from a prefab resource through Create and
 * filled in through SetParam.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Sound;
using Game.Model.Proxy;
using Network.Api;
using UnityEngine;

namespace Game.Scene.Equipment
{
	public class EquipmentSellResultDialogView : Engine.Platforms.Unity.NGUI.Dialog.CommonNotifyDialogView
	{
		[SerializeField]
		private UILabel _valueLabel;
		public static EquipmentSellResultDialogView Create()
		{
			return PrefabInstantiate.Create<EquipmentSellResultDialogView>("Scene/UI/Equipment/EquipmentSellResultDialogView", null);
		}
		public void SetParam(int val)
		{
			// The "#,0" format adds group separators and no decimals. For example, 12345 appears
			// as 12,345 in a culture that groups with commas.
			_valueLabel.text = val.ToString("#,0");
		}
	}
}
