/*
 * Loads a texture by asset key and entry name through AssetPool and puts it on a UITexture,
 * showing an optional loading icon with restarted tweens while it waits. Initialize must run
 * before Load, because it sets the names, the callbacks and the tween list that Load iterates.
 * Load tries the primary pair first. On a miss it either calls onFail and stops, or, when there is
 * no onFail, tries the default pair. OnDestroy unloads the primary asset key from the pool.
 */
using System;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity.Asset;
using System.Collections;
using Engine.Platforms.Unity;

namespace Game.Scene.UI
{
	public class AssetImage : MonoBehaviour {
		[SerializeField]
		private UITexture				_texture = null;
		[SerializeField]
		private GameObject				_loadingIcon = null;
		public bool						_pixelPerfect;
		public bool						_fillRect;
		private bool					_loaded = false;
		private string					_assetName;
		private string					_name;
		private string					_defaultAssetName;
		private string					_defaultName;
		private Action<Texture>			_onFinish;
		private Action					_onFail;
		private UITweener[]				_tweens;
		private Texture					_loadTexture;

		public bool loaded { get { return _loaded; } }
		public UITexture texture { get { return _texture; } }

		public void Initialize(string assetName, string name, string defaultAssetName = "", string defaultName = "", Action<Texture> onFinish = null, Action onFail = null)
		{
			_assetName = assetName;
			_name = name;
			_defaultAssetName = defaultAssetName;
			_defaultName = defaultName;
			_onFinish = onFinish;
			_onFail = onFail;
			if (null != _loadingIcon)
			{
				_loadingIcon.SetActive(false);
				// Collects tweens from inactive children too, so Load can restart all of them.
				_tweens = _loadingIcon.GetComponentsInChildren<UITweener>(true);
			}
		}

		public IEnumerator Load()
		{
			_loadTexture = null;

			if (null != _loadingIcon)
			{
				_loadingIcon.SetActive(true);
				foreach (var tween in _tweens)
				{
					tween.ResetToBeginning();
					tween.PlayForward();
				}
			}
			yield return _LoadTexture(_assetName, _name);
			// On a miss with a failure callback, the icon is hidden, the callback runs, loaded
			// stays false and onFinish is skipped.
			if (null == _loadTexture)
			{
				if (_onFail != null)
				{
					if (null != _loadingIcon)
					{
						_loadingIcon.SetActive(false);
					}
					_onFail();
					yield break;
				}
				// The default pair's result is used even when it is also null.
				yield return _LoadTexture(_defaultAssetName, _defaultName);
			}

			// Without a UITexture, the load ends with loaded still false, onFinish uncalled and
			// the loading icon left visible.
			if (null == _texture)
			{
				yield break;
			}

			_texture.mainTexture = _loadTexture;
			if (_pixelPerfect)
			{
				_texture.MakePixelPerfect();
			}
			if (_fillRect)
			{
				FillRect();
			}

			_loaded = true;

			if (null != _loadingIcon)
			{
				_loadingIcon.SetActive(false);
				foreach (var tween in _tweens)
				{
					tween.ResetToBeginning();
				}
			}

			if (_onFinish != null)
			{
				_onFinish(_loadTexture);
			}
		}

		public void Unload()
		{
			AssetPool.instance.Unload(_assetName);
		}

		public void Clear()
		{
			_texture.material = null;
			if (null != _loadingIcon)
			{
				_loadingIcon.SetActive(false);
			}
		}

		/// <summary>
		/// Polls once per frame until the pool callback runs. If the entry name is not among the
		/// loaded assets, _loadTexture stays null, and Load treats that as a miss.
		/// </summary>
		private IEnumerator _LoadTexture(string assetname, string name)
		{
			bool complete = false;
			var load_state = AssetPool.instance.Load(assetname, (obj) =>
			{
				if (obj.assets.ContainsKey(name))
				{
					_loadTexture = obj.assets[name] as Texture;
				}
				complete = true;
			});
			while (!complete)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Scales the UV rect by each side over the longer side. For example, 200×100 gives length
		/// 200 and uvRect (0, 0, 1, 0.5).
		/// </summary>
		private void FillRect()
		{
			int length = _texture.width <= _texture.height ? _texture.height : _texture.width;
			float x = Mathf.Clamp01((float)_texture.width / length);
			float y = Mathf.Clamp01((float)_texture.height / length);
			Rect uvRect = new Rect(0f, 0f, x, y);
			_texture.uvRect = uvRect;
		}

		void OnDestroy()
		{
			Unload();
		}
	}
}
