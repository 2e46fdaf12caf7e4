/*
 * Builds a row of dot sprites in a UIGrid by cloning a template sprite, then highlights one dot by
 * index. Create loads the prefab from Resources, clones it under a parent and calls Init. SetOn
 * only switches sprite names on the dots that Init created.
 */
using Engine.Platforms.Unity;
using UnityEngine;
using System.Collections.Generic;

namespace Game.Scene.UI
{
	public class Dots : BaseBehaviour 
	{
		[SerializeField] UIGrid _grid;
		[SerializeField] UISprite _dot;

		// Current
		int _currentIndex = 0;

		List<UISprite> _dotList = new List<UISprite>();

		public static Dots Create(GameObject parent, int dotCount, int depth = 0)
		{
			Dots instance = (UnityEngine.Resources.Load ("Scene/UI/Dots") as GameObject).GetComponent<Dots> ();
			Dots obj = instance.Clone<Dots> (parent);
			obj.Init (dotCount, depth);
			return obj;
		}

		public void Init(int dotCount, int depth = 0)
		{
			// If either serialized reference is missing, Init returns at once and the previous
			// dots stay as they are.
			if (_grid == null || _dot == null) return;
			var gridList = _grid.GetChildList ();
			// Existing grid children are destroyed immediately, from the last one back, so
			// Reposition lays out only the new clones.
			for (int i = gridList.Count - 1; 0 <= i; --i)
			{
				DestroyImmediate (gridList [i].gameObject);  
			}

			_dotList.Clear ();

			for (int i = 0; i < dotCount; ++i) 
			{
				GameObject obj = InstantiateTo (_dot.gameObject, _grid.gameObject);
				UISprite dot = obj.GetComponent<UISprite> ();
				dot.SetActive (true);
				dot.depth = depth;
				_dotList.Add (dot);
			}

			_grid.Reposition ();
			// The template is hidden only after cloning, so the clones stay active.
			_dot.SetActive (false);
		}

		/// <summary>
		/// An index outside 0..Count-1 gives every dot the "b" sprite; with 4 dots, SetOn(2) gives
		/// only the third dot the "w" sprite.
		/// </summary>
		public void SetOn(int dotIndex)
		{
			_currentIndex = dotIndex;
			for (int i = 0; i < _dotList.Count; ++i) 
			{
				UISprite dot = _dotList [i];
				if (i == dotIndex) 
				{
					dot.spriteName = "ico_dot_mark_w";
				} 
				else 
				{
					dot.spriteName = "ico_dot_mark_b";
				}
			}
		}
	}
}
