/*
 * Manages a target marker with attack and back-attack icons. Init and SetDeactive hide both icons
 * and finish any tween that is playing. Destroy removes the object at once, and the state-based
 * Update overload does nothing.
 */
using UnityEngine;
using DG.Tweening;
using Game.Quest;

namespace Test.Scene.UI.Battle
{
	public class TargetIcon : MonoBehaviour, ITargetIcon
	{
		[SerializeField]
		private GameObject _iconAttackAvailable;

		[SerializeField]
		private GameObject _iconBackAttackAvailable;

		[SerializeField]
		private GameObject _offset;

		private TargetIconState _state;

		private Camera _camera;

		private UISprite[] spriteList;

		private bool _isActive;

		private Tweener _tweener;

		private void Start()
		{
		}

		private void Update()
		{
		}

		public void Init()
		{
			SetDeactive();
		}

		public void SetDeactive()
		{
			_isActive = false;
			_iconBackAttackAvailable.SetActive(false);
			_iconAttackAvailable.SetActive(false);
			if (_tweener != null && _tweener.IsPlaying())
			{
				// Complete jumps the tween to its end values before the reference is dropped.
				_tweener.Complete();
				_tweener = null;
			}
		}

		public void Update(TargetIconState state)
		{
		}

		public void Destroy()
		{
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
	}
}
