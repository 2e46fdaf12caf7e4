/*
 * Owns the battle status panel: a two-cell loop scroll of UnitStatusCell, plus portrait textures
 * and UV rects cached by image name. Awake sets up the scroll with placeholder data and the
 * updateItem delegate, and LoadAssets fills the caches as a coroutine. SetStatusData fills the
 * scroll's current cell and remembers it, and UpdateStatus then refreshes that same cell. Calling
 * UpdateStatus before SetStatusData hits a null cell and throws NullReferenceException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.Battle
{
	public class UnitStatusView : MonoBehaviour
	{
		[SerializeField]
		ToolTip _toolTip = null;

		[SerializeField]
		private UnitStatusScroll _statusList = null;

		/// <summary>
		/// Portrait textures by image name, filled by LoadAssets; created together with
		/// charaImageUV on the first load.
		/// </summary>
		private Dictionary<string, Texture2D> charaImageMap;

		private Dictionary<string, Rect> charaImageUV;
		
		/// <summary>
		/// The cell SetStatusData filled last; UpdateStatus writes to it.
		/// </summary>
		UnitStatusCell _activeStatusCell = null;

		public Action<bool> onShowActiveSkill1Area { get; set; }
		public Action<bool> onShowActiveSkill2Area { get; set; }
		public Action onSelectActiveSkill1 { get; set; }
		public Action onSelectActiveSkill2 { get; set; }

		public BattleFooterView footer = null;



		private void Awake()
		{
			InitializeStatus();
		}

		private void Start()
		{
		}

		public void SetActive(bool active)
		{
			this.gameObject.SetActive(active);
		}

		public Func<UnitStatusCellData> getStatusPrev
		{
			get
			{
				return this._statusList.getStatusPrev;
			}
			set
			{
				this._statusList.getStatusPrev = value;
			}
		}

		public Func<UnitStatusCellData> getStatusNext
		{
			get
			{
				return this._statusList.getStatusNext;
			}
			set
			{
				this._statusList.getStatusNext = value;
			}
		}

		/// <summary>
		/// Loads each missing image in turn, yielding every frame until AssetPool's callback
		/// reports it done, so one load finishes before the next begins. Names already cached are
		/// skipped, and a name repeated in the array is loaded once. An asset that is not a
		/// Texture2D is stored as null by the as-cast. Every name gets Constants.portraitBattleUV
		/// as its rect.
		/// </summary>
		public IEnumerator LoadAssets(string[] charaImages)
		{
			if (charaImageMap == null)
			{
				charaImageMap = new Dictionary<string, Texture2D>();
				charaImageUV = new Dictionary<string, Rect>();
			}

			foreach(string file in charaImages)
			{
				if(charaImageMap.ContainsKey(file) == true)
				{
					continue;
				}

				bool finish = false;
				IAsset image = null;

				Singleton<AssetPool>.instance.Load(file, delegate(IAsset asset)
				{
					image = asset;
					finish = true;
				});

				while (finish == false)
				{
					yield return null;
				}

				charaImageMap.Add(file, image.asset as Texture2D);
			}

			foreach (string file in charaImages)
			{
				if (charaImageUV.ContainsKey(file))
				{
					continue;
				}

				charaImageUV.Add(file, Constants.portraitBattleUV);
			}
		}

		/// <summary>
		/// Creates two empty data items so the loop scroll builds two cells, and initializes each
		/// cell with an empty death callback. updateItem ignores a null cell or null data, so an
		/// arrow press with no provider leaves the neighbouring cell unchanged.
		/// </summary>
		public void InitializeStatus()
		{
			List<UnitStatusCellData> showList = new List<UnitStatusCellData>();
			for (int i = 0; i < 2; ++i)
			{
				UnitStatusCellData data = new UnitStatusCellData();
				showList.Add(data);
			}

			_statusList.updateItem = (UnitStatusCell arg1, UnitStatusCellData arg2) =>
			{
				if (null != arg1 && null != arg2)
				{
					var tex = this.GetCharaTexture(arg2.charaImageName);
					var uvRect = this.GetCharacterUV(arg2.charaImageName);
					arg1.Set(arg2, tex, uvRect);
				}
			};

			_statusList.Show(showList, (arg1, arg2) =>
			{
				UnitStatusCell view = arg1 as UnitStatusCell;
				view.Initialize(this._toolTip, () => { });
			});
		}

        /// <summary>
        /// Fills the scroll's current cell, and null data hides it. Non-null data also sets the
        /// active-skill button taps to call onSelectActiveSkill1 or onSelectActiveSkill2, which are
        /// invoked without a null check. It also adds long-tap and release handlers that read the
        /// cell's data when they fire.
        /// </summary>
        public void SetStatusData(UnitStatusCellData data)
        {
	        _activeStatusCell = _statusList.currentItem as UnitStatusCell;

	        if (data == null)
	        {
		        _activeStatusCell.Set(data, null, Rect.zero);
		        return;
	        }

	        var tex = this.GetCharaTexture(data.charaImageName);
	        var uvRect = this.GetCharacterUV(data.charaImageName);
	        _activeStatusCell.Set(data, tex, uvRect);

	        _activeStatusCell.activeSkillButtons[0].onTappedButton = () => { onSelectActiveSkill1(); };
	        _activeStatusCell.activeSkillButtons[1].onTappedButton = () => { onSelectActiveSkill2(); };
	        _activeStatusCell.activeSkillButtons[0].onLongTappedButton += () =>
	        {
		        var skill = _activeStatusCell.data.activeSkills[1];
		        if (skill != null)
		        {
			        footer.ShowSkillInfo(skill.footerDescriptionText);
		        }
	        };
	        _activeStatusCell.activeSkillButtons[1].onLongTappedButton += () =>
	        {
		        var skill = _activeStatusCell.data.activeSkills[2];
		        if (skill != null)
		        {
			        footer.ShowSkillInfo(skill.footerDescriptionText);
		        }
	        };

	        _activeStatusCell.activeSkillButtons[0].onReleasedButton += () => footer.HideSkillInfo();
	        _activeStatusCell.activeSkillButtons[1].onReleasedButton += () => footer.HideSkillInfo();

	        this._statusList.Select(_statusList.currentIndex);
        }

		/// <summary>
		/// Returns null when nothing is cached or the name is absent; Set then draws the portrait
		/// transparent.
		/// </summary>
		private Texture2D GetCharaTexture(string charaImageName)
		{
			if (this.charaImageMap != null && 0 < charaImageMap.Count)
			{
				if (charaImageMap.ContainsKey(charaImageName))
				{
					return charaImageMap[charaImageName];
				}
			}

			return null;
		}

		/// <summary>
		/// Without a cached entry, the whole texture is used: 0 to 1 on both axes.
		/// </summary>
		private Rect GetCharacterUV(string charaImageName)
		{
			if (charaImageUV != null && 0 < charaImageUV.Count)
			{
				if(charaImageUV.ContainsKey(charaImageName))
				{
					return charaImageUV[charaImageName];
				}
			}

			// NOTE: InGameのステータス表示
			return new Rect(0, 0, 1, 1);
		}

		public void UpdateStatus(UnitStatusCellData data, bool immediate)
		{
			_activeStatusCell.UpdateStatus(data, immediate);
		}
	}
}
