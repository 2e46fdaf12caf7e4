/*
 * A UI transition view with show and hide, plus a coroutine that waits a given duration.
 */
using UnityEngine;
using System.Collections;
using Engine.Common;

namespace Game.Scene.UI
{
	public interface IUITransitioner : global::Engine.Common.IView
	{
		void Show();
		void Hide( bool walkthrough );

		IEnumerator Wait( float duration );
	}
}
