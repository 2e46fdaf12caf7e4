/*
 * Icon for an InventoryProxy. It shows a picture loaded asynchronously through AssetImage,
 * optional role and rarity sub-icons, a focus frame and a quantity label. The static Create
 * variants load a prefab by path, instantiate it under a parent widget and raise its depths by the
 * parent's depth. UpdateData, which Initialize calls, stores the proxy, creates the sub-icons on
 * first use and updates them on later calls, then starts the image load. ShowMaterialDetailDialog
 * opens a detail dialog for the stored proxy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Platforms;
using Engine.Common;

namespace Game.Scene.UI
{
	public class InventoryIconView : InteractionView, IInventoryIconView<Model.Proxy.InventoryProxy>
	{
		/// <summary>
		/// Pattern for the quantity text. The default shows the bare number; CreateCountable2 sets
		/// "×{0}", so a quantity of 5 shows "×5".
		/// </summary>
		private string _format = "{0}";

        [SerializeField] AssetImage _assetImage;
        [SerializeField] UISprite _base;
		[SerializeField] UISprite _focus;
		[SerializeField] Texture2D _dummyTexture;
		[SerializeField] UIWidget _roleIconContainer;
		[SerializeField] UIWidget _rarityIconContainer;
		[SerializeField] UILabel _count;

		private RoleIconView _roleIconView;
		private RarityIconView _rarityIconView;

		private Model.Proxy.InventoryProxy _inventoryProxy;

		private Chara.CharacterDetailView _characterDetailView;

		/// <summary>
		/// The prefab's own depths act as offsets above the parent: a texture at depth 2 under a
		/// parent at depth 10 ends up at 12.
		/// </summary>
		static InventoryIconView Create(UIWidget parent, string prefabPath)
		{
			InventoryIconView prefab = (UnityEngine.Resources.Load(prefabPath) as GameObject).GetComponent<InventoryIconView> ();
			InventoryIconView instance = InventoryIconView.Instantiate<InventoryIconView>(prefab, parent.transform);
			instance.transform.ResetTo (parent);
			instance.SetDepth (parent.depth);

			return instance;
		}

		public static InventoryIconView Create(UIWidget parent)
		{
			return Create (parent, "Scene/UI/InventoryIcon/InventoryIcon");
		}

		public static InventoryIconView CreateCountable(UIWidget parent)
		{
			return Create (parent, "Scene/UI/InventoryIcon/InventoryIconCountable");
		}

		public static InventoryIconView CreateCountable2(UIWidget parent)
		{
			InventoryIconView result = Create (parent, "Scene/UI/InventoryIcon/InventoryIconCountable2");
			result.SetFormat("×{0}");
			return result;
		}

		public void Init(UIWidget parent)
		{
			transform.ResetTo(parent);
			SetDepth (parent.depth);
		}

		public bool loaded {
			get {
				return _assetImage.loaded;
			}
		}

		public Model.Proxy.InventoryProxy model{
			get{
				return _inventoryProxy;
			}
		}

		public void Initialize(Model.Proxy.InventoryProxy inventory, TaskExecutor te = null)
		{
			UpdateData (inventory);
		}

		public void UpdateData(Model.Proxy.InventoryProxy inventoryProxy)
		{
			_inventoryProxy = inventoryProxy;

			// A null proxy is stored, but nothing else changes, so the icon keeps showing whatever
			// it showed before.
			if (_inventoryProxy == null) return;

			// Role icon
			if (_roleIconContainer != null && (_inventoryProxy.type == Model.Proxy.InventoryProxy.InventoryType.ITEM || _inventoryProxy.type == Model.Proxy.InventoryProxy.InventoryType.UNIT)) 
			{
				// Only ITEM and UNIT show a role icon. The icon is created once and refreshed with
				// UpdateIcon afterwards.
				_roleIconContainer.SetActive (true);

				if (_roleIconView == null) 
				{
					_roleIconView = RoleIconView.Create (_inventoryProxy.GetRoleProxy(), _roleIconContainer.transform, _roleIconContainer.depth, 1.0f);
				} 
				else 
				{
					_roleIconView.UpdateIcon (_inventoryProxy.GetRoleProxy());
				}
			} 
			else if (_roleIconContainer != null)
			{
				// Hides the role icon for other inventory types.
				_roleIconContainer.SetActive (false);
			}
				

			// Rarity icon
			int rarity = _inventoryProxy.GetRarity();

			if (_rarityIconContainer != null) 
			{
				// A rarity of 0 hides the container, but the rarity view is still created or
				// updated.
				_rarityIconContainer.SetActive (rarity != 0);

				if (_rarityIconView == null) 
				{
					// Units pass their master Unit entity and every other type passes the integer
					// rarity. The as cast yields null if the proxy's inventory is not a Unit.
					if (_inventoryProxy.type == Model.Proxy.InventoryProxy.InventoryType.UNIT) 
					{
						_rarityIconView = RarityIconView.Create (_inventoryProxy.inventory as Master.Entity.Unit, _rarityIconContainer.transform, _rarityIconContainer.depth, 0.6f, false);
					} 
					else 
					{
						_rarityIconView = RarityIconView.Create (rarity, _rarityIconContainer.transform, _rarityIconContainer.depth, 0.6f);
					}
				} 
				else 
				{
					if (_inventoryProxy.type == Model.Proxy.InventoryProxy.InventoryType.UNIT) 
					{
						_rarityIconView.UpdateRarity (_inventoryProxy.inventory as Master.Entity.Unit);
					} 
					else 
					{
						_rarityIconView.UpdateRarity (rarity);
					}
				}
			}
				
			// Item
			StartCoroutine (LoadAssetImage (_inventoryProxy.GetAssetName (), _inventoryProxy.GetSpriteName ()));
				
			// Count
			if (_count != null && _inventoryProxy.type != Model.Proxy.InventoryProxy.InventoryType.UNIT)
            {
				// Units get no quantity text, so on a reused icon the label keeps its previous
				// text.
				_count.text = string.Format(_format, _inventoryProxy.quantity.ToString());
			}
		}

		/// <summary>
		/// Depths are added rather than assigned, so each call to Create or Init raises them again
		/// by the parent's depth.
		/// </summary>
		void SetDepth(int baseDepth)
		{
			if (_assetImage != null) 
			{
				_assetImage.texture.depth += baseDepth;
			}

			if (_focus != null) 
			{
				_focus.depth += baseDepth;
			}

			if (_roleIconContainer != null) {
				_roleIconContainer.depth += baseDepth;
			}
		}

		/// <summary>
		/// Sets up AssetImage with a success callback and a failure callback, then waits on Load.
		/// On success, the loaded texture is shown. On failure, a warning is logged and a dummy
		/// texture is shown instead.
		/// </summary>
		IEnumerator LoadAssetImage(string assetName, string spriteName)
		{
			// Initialize
			_assetImage.Initialize (assetName, spriteName, string.Empty, string.Empty, (Texture loaded_tex) => 
				{
					_assetImage.texture.enabled = true;
					_assetImage.texture.mainTexture = loaded_tex;
                }, () =>
				{
					Texture2D dummy = _dummyTexture;
					// If no dummy texture is serialized, the proxy's dummy sprite path is loaded
					// from Resources instead.
					if (dummy == null) {
						dummy = UnityEngine.Resources.Load (_inventoryProxy.GetDummySpritePath ()) as Texture2D;
					}
					Debug.LogWarning(assetName + "/" + spriteName + " の読み込みに失敗したためダミー画像を設定します");
					_assetImage.texture.enabled = true;
					_assetImage.texture.mainTexture = dummy;

				});
			yield return _assetImage.Load ();
		}

        public void Focus(bool focus)
        {
			// Requires _focus to be assigned, because it is used here without a check.
			_focus.SetActive (focus);
        }

		public void SetBaseSprite(string spriteName)
		{
			if (_base != null) 
			{
				_base.spriteName = spriteName;
			}
		}

		public void SetFormat(string format)
		{
			_format = format;
		}

		/// <summary>
		/// Shows the proxy that UpdateData last stored, and pops the dialog when its callback
		/// fires.
		/// </summary>
		public void ShowMaterialDetailDialog(InteractionView iv)
		{
			MaterialDetailDialogView material_detail = MaterialDetailDialogView.Create ();
			material_detail.Initialize (_inventoryProxy);
			DialogStack.instance.PushInstance(material_detail, (obj) =>
				{
					DialogStack.instance.Pop ();
				});
		}
    }
}
