/*
 * Shows a purchase's conversion results in an exchange dialog and makes the calling coroutine wait
 * until the player closes it. It returns at once when the proxy has no results.
 */
using System.Collections.Generic;
using System.Collections;

using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Platforms.Unity.Asset;

using Game.Model.Proxy;
using Game.Scene.Gacha;

namespace Game.Scene
{
	public class CharacterConvertService
	{
		public static IEnumerator ShowCharacterConvertDialog(CharacterConvertProxy proxy)
		{
			if (proxy.conversionResultList.IsNullOrEmpty())
			{
				yield break;
			}

			bool complete = false;
			GachaExchangeDialogView dialog = GachaExchangeDialogView.Create();
			dialog.Initialize(proxy.conversionResultList);
			// The close callback pops the dialog and sets the flag that WaitUntil checks each
			// frame.
			SingletonBehaviour<DialogStack>.instance.PushInstance(dialog, obj =>
			{
				SingletonBehaviour<DialogStack>.instance.Pop();
				complete = true;
			});
			yield return new UnityEngine.WaitUntil(() => complete);
		}
	}
}
