/*
 * Tall character portrait. UpdateData loads the "ico_m_" portrait for the proxy's model, shows a
 * loaded texture on every sub texture instead of the main one, sets the level text, and creates or
 * refreshes the role and rarity badges from the master data. SetPortrait loads by model name alone
 * and hides the level label and frame. Show and Hide toggle the content object, Focus toggles the
 * highlight sprite, and ShowCharacterDetailView opens the detail dialog for the stored proxy.
 */
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity;
using UnityEngine;
using Game.Model.Proxy;
using System.Collections.Generic;
using Engine.Platforms.Unity.NGUI.Dialog;
using System.Collections;
using Engine.Platforms.Unity.Asset;

namespace Game.Scene.UI
{
	public class CharacterIconTallView : InteractionView
	{
		[SerializeField]
		private GameObject		_content = null;
		[SerializeField]
		private AssetImage 		_assetImage = null;
		[SerializeField]
		private Transform		_roleIconAnchor = null;
		[SerializeField]
		private UILabel			_levelLabel = null;
		[SerializeField]
		private UIWidget		_rarityIconContainer = null;
		[SerializeField]
		private UISprite		_focus = null;
		[SerializeField]
		private Texture2D       _dummyTexture;
		[SerializeField]
		private List<UITexture>	_subTex;
		[SerializeField]
		private UISprite		_frame = null;

		private RoleIconView	        _roleIconView;
		private RarityIconView	        _rarityIconView;
		private Chara.CharacterDetailView _characterDetailView;
		private UserCharacterProxy		_userUnit;

		private string _currentModelName = null;

		public bool loaded { get { return _assetImage.loaded; } }

		public static CharacterIconTallView Create(GameObject parent)
		{
			var icon = (Resources.Load("Scene/UI/CharacterIcon/CharacterIconTall") as GameObject).GetComponent<CharacterIconTallView>();
			var clone = icon.Clone<CharacterIconTallView>(parent);
			return clone;
		}

		public void SetPortrait(string model_name)
		{
			StartCoroutine(LoadAssetImage(model_name));
			_levelLabel.enabled = false;
			_frame.enabled = false;
		}

		public void UpdateData(UserCharacterProxy userUnit)
		{
			// A null proxy or a new model hides every texture, so the old portrait is not shown
			// while the new one loads. With the same model, the textures stay visible during the
			// reload.
			if (userUnit == null ||
				_currentModelName != userUnit.modelName)
			{
				_assetImage.texture.enabled = false;
				foreach (var tex in _subTex)
				{
					tex.enabled = false;
				}
			}

			_userUnit = userUnit;

			if (userUnit == null)
			{
				return;
			}

			// A reload starts on every call, even when the model is unchanged.
			StartCoroutine(LoadAssetImage(userUnit.modelName));

			if(_roleIconView != null)
			{
				_roleIconView.UpdateIcon(userUnit.master);
			}
			else
			{
				// The first call creates the role badge and later calls update it. The rarity
				// badge below works the same way.
				_roleIconView = RoleIconView.Create(userUnit.master, _roleIconAnchor.transform, 100, 1.4f);
			}

            if(_levelLabel != null)
            {
                _levelLabel.text = "Lv." + userUnit.level;
            }
			
			if(_rarityIconView == null)
			{
				_rarityIconView = RarityIconView.Create(userUnit.master, _rarityIconContainer.transform, _rarityIconContainer.depth, 0.6f, false);
			}
			else
			{
				_rarityIconView.UpdateRarity(userUnit.master);
			}
        }

		private IEnumerator LoadAssetImage(string modelName)
		{
			string fileName = "chara_icon";
			// StartCoroutine runs this body up to its first yield straight away, so
			// _currentModelName and the AssetImage setup are in place before UpdateData continues.
			string assetName = "ico_m_" + modelName;
			string defaultFileName = "chara_icon";
			string defaultAssetName = "ico_m_c001_00b";
			_currentModelName = modelName;
			_assetImage.Initialize(
				fileName,
				assetName,
				defaultFileName,
				defaultAssetName,
				(loaded_tex) =>
				{
					// AssetImage.Load has already put the texture on the main UITexture. This
					// hides the main texture and shows the loaded one on each sub texture instead.
					_assetImage.texture.enabled = false;
					foreach(var sub in _subTex)
					{
						sub.enabled = true;
						sub.mainTexture = loaded_tex;
					}
				},
				() =>
				{
					// Because this failure callback is passed, Load shows _dummyTexture here and
					// never tries the "ico_m_c001_00b" default pair.
					_assetImage.texture.enabled = true;
					_assetImage.texture.mainTexture = _dummyTexture;
					foreach(var sub in _subTex)
					{
						sub.enabled = false;
					}
				}
			);
			yield return _assetImage.Load();
		}

		public void Show()
		{
			_content.SetActive(true);
		}

		public void Hide()
		{
			_content.SetActive(false);
		}

		public void Focus(bool focus)
		{
			_focus.enabled = focus;
		}

		public void ShowCharacterDetailView()
		{
			if (_userUnit == null) return;
			StartCoroutine(ShowCharacterDetailViewCoroutine());
		}

		/// <summary>
		/// Waits for the detail assets of the master data. If the installer reports an error, it
		/// hands the error to OnError and stops. Otherwise it pushes a detail view whose result
		/// callback pops one dialog.
		/// </summary>
		private IEnumerator ShowCharacterDetailViewCoroutine()
		{
			yield return Chara.CharacterDetailView.PrepareAsset(_userUnit.master);
			if (AssetInstaller.instance.error)
			{
				AssetInstaller.instance.OnError();
				yield break;
			}

			_characterDetailView = Chara.CharacterDetailView.Create();
			_characterDetailView.Initialize(_userUnit);
			DialogStack.instance.PushInstance(_characterDetailView, (result) =>
			{
				DialogStack.instance.Pop(1);
			});
		}
	}
}
