/*
 * Grid slot that hosts either a character icon or an empty placeholder. Initialize destroys the
 * previously hosted child, instantiates the prefab that matches whether a character was given, and
 * parents it here. The child hands its input to this cell and is drawn one depth above it. Focus,
 * Blur, Embedded and ShowDetail act only when the child is a CharacterIconCell, so on an empty
 * slot they do nothing. A separate highlight sprite pulses while Highlighting(true) is in effect.
 */
using UnityEngine;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.Asset;
using Game.Model.Proxy;
using Game.Scene.UI;
using Engine.Common;
using Network.Api;
using Engine.Sound;

namespace Game.Scene.Chara
{
	public class OrganizeCharacterIconCell : InteractionView, IInventoryIconView<UserCharacterProxy>
	{
		#region private
		[PrefabReference, SerializeField]
		private CharacterIconCell _charaIconCellSrc;
		[PrefabReference, SerializeField]
		private InteractionView _emplySrc;

		[SerializeField]
		private UISprite _highlight;

		private bool _hightlightActive = false;

		private InteractionView _instance;
		private UserCharacterProxy _model;
		#endregion

		#region factory
		public static OrganizeCharacterIconCell Create()
		{
			return PrefabInstantiate.Create<OrganizeCharacterIconCell>("Scene/UI/OrganizeCharacterIconCell");
		}
		#endregion

		#region properties
		public UserCharacterProxy model
		{
			get { return _model; }
		}
        #endregion

		#region functions
		public void Initialize(UserCharacterProxy user_character_proxy, TaskExecutor te)
		{ 
            
			// Re-initialising replaces the hosted child, so a cell never keeps two children.
			if(null != _instance)
			{
				Destroy(_instance.gameObject);
			}
			_model = user_character_proxy;
			if(user_character_proxy != null)
			{
                var character_cell= Instantiate(_charaIconCellSrc);
				character_cell.Initialize(user_character_proxy, te);
				character_cell.longTappedAction += (obj) => {
					character_cell.ShowCharacterDetailView();
				};
				_instance = character_cell;
				_instance.transform.ResetTo(this);
				_instance.gameObject.SetActive(true);
				// Input on the character icon is handed on to this cell.
				_instance.inputTransfer = this;
				_instance.DepthOffset(depth + 1);
			}
			else
			{
				_instance = Instantiate(_emplySrc);
				_instance.transform.ResetTo(this);
				_instance.inputTransfer = this;
				_instance.DepthOffset(depth + 1);
			}
		}
        public void ShowDetail()
        {
			// No detail for an empty slot or a unit id of 0.
			if(_model == null || _model.unit_id == 0)
            {
				return;
            }
            if (_instance is CharacterIconCell)
            {
				var cell = _instance as CharacterIconCell;
				cell.ShowCharacterDetailView();
			}
		}
		

		public void Focus()
		{
			if (_instance is CharacterIconCell)
			{
                CharacterIconCell cell = _instance as CharacterIconCell;
                cell.SetFocus(true);
			}
		}
		public void Blur()
		{
            if (_instance is CharacterIconCell)
			{
				CharacterIconCell cell = _instance as CharacterIconCell;
				cell.SetFocus(false);
			}
		}
        #endregion

        private void Update()
		{
			if (_hightlightActive)
			{
				_highlight.alpha = pingpong;
			}
		}
		/// <summary>
		/// Triangle wave on real time with a 2 s period, folded to 0..1 and halved, so alpha ranges
		/// 0..0.5. Example: at 1.5 s, r folds to 0.5 and the alpha is 0.25.
		/// </summary>
		private float pingpong
		{
			get
			{
				float r= Time.realtimeSinceStartup % 2.0f;
				if (r > 1f)
				{
					r = 2.0f - r;
				}
				return r / 2.0f;
			}
		}
        /// <summary>
        /// Switching off also zeroes the alpha, because Update stops writing it.
        /// </summary>
        public void Highlighting(bool enable)
        {
            _hightlightActive = enable;
			if (!enable)
			{
				_highlight.alpha = 0.0f;
			}
        }

        public void Embedded(bool embedded)
        {
            if(_instance is CharacterIconCell)
            {
                CharacterIconCell cell = _instance as  CharacterIconCell;
                cell.SetEmbedded(embedded);
            }
        }
    }
}
