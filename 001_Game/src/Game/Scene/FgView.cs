/*
 * Slides the top and bottom textures vertically with DOTween over viewTransitDuration. Show and
 * Hide use mirrored positions, and Hide puts both further from center (±1004) than Show (±812).
 * The tweens are started and not awaited.
 */
using DG.Tweening;
using Engine.Platforms.Unity;
using UnityEngine;

namespace Game.Scene
{
	/// <summary>
	/// ビネットビュー.
	/// </summary>
	public class FgView : SingletonBehaviour<FgView>
	{
		[SerializeField]
		private UITexture _top;

		[SerializeField]
		private UITexture _bottom;

		public void Show()
		{
			_top.transform.DOLocalMoveY(812f, Constants.viewTransitDuration);
			_bottom.transform.DOLocalMoveY(-812f, Constants.viewTransitDuration);
		}

		public void Hide()
		{
			_top.transform.DOLocalMoveY(1004f, Constants.viewTransitDuration);
			_bottom.transform.DOLocalMoveY(-1004F, Constants.viewTransitDuration);
		}
	}
}
