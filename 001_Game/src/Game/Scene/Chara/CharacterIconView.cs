/*
 * Shows a small icon for one UserCharacterProxy. UpdateData stores the proxy, starts a coroutine
 * that loads its portrait into the AssetImage, fills the level label, and creates or refreshes the
 * role and rarity badge views inside their container widgets. The badge views are built on first
 * use and reused after that. ShowCharacterDetailView works from the stored proxy, so UpdateData
 * must have run with a non-null proxy before it does anything.
 */
using System.Collections;
using Game.Scene.UI;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity;
using UnityEngine;
using Engine.Common;
using Game.Model.Proxy;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Platforms.Unity.Asset;

namespace Game.Scene.Chara
{
	public class CharacterIconView : InteractionView, IInventoryIconView<Model.Proxy.UserCharacterProxy>
	{
		[SerializeField]
		private AssetImage _assetImage = null;
		[SerializeField]
		private UILabel _level = null;
		[SerializeField]
		private Texture2D _dummyTexture = null;
		[SerializeField]
		private UIWidget _roleIconContainer = null;
		[SerializeField]
		private UIWidget _rarityIconContainer = null;

		private long _userUnitId;
		private RoleIconView	_roleIconView;
		private RarityIconView	_rarityIconView;
		private Model.Proxy.UserCharacterProxy _userCharacterProxy;
		private CharacterDetailView _characterDetailView;

		/// <summary>
		/// Loads the prefab from Resources, clones it under parent and resets the clone's transform
		/// to that parent.
		/// </summary>
		public static CharacterIconView Create(GameObject parent)
		{
			var icon = (Resources.Load("Scene/UI/CharacterIcon/CharacterIcon") as GameObject).GetComponent<CharacterIconView>();
			var clone = icon.Clone<CharacterIconView>(parent);
			clone.transform.ResetTo(parent);
			return clone;
		}

		public bool loaded { get { return _assetImage.loaded; } }
		public Model.Proxy.UserCharacterProxy model { get { return _userCharacterProxy; } }

		/// <summary>
		/// The task executor is ignored, so this does exactly what UpdateData does.
		/// </summary>
		public void Initialize(Model.Proxy.UserCharacterProxy userCharacterProxy, TaskExecutor te = null)
		{
			UpdateData(userCharacterProxy);
		}

		public void UpdateData(Model.Proxy.UserCharacterProxy userCharacterProxy)
		{
			_userCharacterProxy = userCharacterProxy;
			// A null proxy is stored, but the previous portrait, label and badges are left as they
			// were.
			if(_userCharacterProxy == null)
			{
				return;
			}
			
			_userUnitId = userCharacterProxy.userUnitId;

			StartCoroutine(LoadAssetImage(_userCharacterProxy.modelName));
			// Level text appears only for a positive userUnitId. For example, an id of 0 with
			// level 5 gives an empty label rather than "Lv.5".
			if(_level != null && 0 < _userUnitId)
			{
				_level.text = "Lv." + _userCharacterProxy.level;
			}
			else
			{
				_level.text = string.Empty;
			}

			SetRoleIcon(_userCharacterProxy);
			SetRarityIcon(_userCharacterProxy);
		}

		/// <summary>
		/// Creates the role badge on the first call and only updates it afterwards. The argument is
		/// only null-checked; the badge is drawn from the stored proxy.
		/// </summary>
		private void SetRoleIcon(Model.Proxy.UserCharacterProxy userCharacterProxy)
		{
			if(userCharacterProxy == null || _roleIconContainer == null)
			{
				return;
			}

			if(_roleIconView == null)
			{
				_roleIconView = RoleIconView.Create((Model.Proxy.CharacterProxy)_userCharacterProxy, _roleIconContainer.transform, _roleIconContainer.depth, 1.4f);
			}
			else
			{
				_roleIconView.UpdateIcon((Model.Proxy.CharacterProxy)_userCharacterProxy);
			}
		}

		private void SetRarityIcon(Model.Proxy.UserCharacterProxy userCharacterProxy)
		{
			if(userCharacterProxy == null || _rarityIconContainer == null)
			{
				return;
			}

            if(_rarityIconView == null)
            {
				_rarityIconView = RarityIconView.Create(_userCharacterProxy.master, _rarityIconContainer.transform, _rarityIconContainer.depth, 0.6f, false);
            }
            else
            {
                _rarityIconView.UpdateRarity(_userCharacterProxy.master);
            }
		}

		/// <summary>
		/// Passes "chara_icon" as the AssetImage asset key and "ico_s_" plus the model name as the
		/// entry inside it. Because a failure callback is supplied, AssetImage.Load calls it and
		/// shows _dummyTexture rather than trying the empty default names.
		/// </summary>
		private IEnumerator LoadAssetImage(string modelName)
		{
			if (_assetImage == null || 
				string.IsNullOrEmpty(modelName))
			{
				yield break;
			}
			string fileName = "chara_icon";
			string assetName = "ico_s_" + modelName;
			string defaultFileName = string.Empty;
			string defaultAssetName = string.Empty;
			_assetImage.Initialize(
				fileName,
				assetName,
				defaultFileName,
				defaultAssetName,
				(loaded_tex) =>
				{
					_assetImage.texture.enabled = true;
					_assetImage.texture.mainTexture = loaded_tex;
				},
				() =>
				{
					_assetImage.texture.enabled = true;
					_assetImage.texture.mainTexture = _dummyTexture;
				}
			);
			yield return _assetImage.Load();
		}

		public void RemoveRarityIcon()
		{
			if (null != _rarityIconView)
			{
				GameObject.Destroy(_rarityIconView.gameObject);
			}
		}

		/// <summary>
		/// Tints the portrait texture. This needs _assetImage and its texture to be assigned.
		/// </summary>
		public void IconColor(Color color)
		{
			_assetImage.texture.color = color;
		}


		public void ShowCharacterDetailView()
		{
			if (_userCharacterProxy == null) return;
			StartCoroutine(ShowCharacterDetailViewCoroutine());
		}

		/// <summary>
		/// Waits for the detail assets of the master data. If the installer reports an error, it
		/// hands the error to OnError and shows nothing. Otherwise it pushes a new detail view
		/// whose result callback pops one dialog.
		/// </summary>
		private IEnumerator ShowCharacterDetailViewCoroutine()
		{
			yield return Chara.CharacterDetailView.PrepareAsset(_userCharacterProxy.master);
			if (AssetInstaller.instance.error)
			{
				AssetInstaller.instance.OnError();
				yield break;
			}

			_characterDetailView = CharacterDetailView.Create();
			_characterDetailView.Initialize(_userCharacterProxy);
			DialogStack.instance.PushInstance(_characterDetailView, (result) =>
			{
				DialogStack.instance.Pop(1);
			});
		}
	}
}
