/*
 * Displays one buff or state entry in a unit's status list. BattleUnitStateCellData carries the
 * name, description, type, owner flag, and either a texture or a sprite name. Init copies the data
 * into the labels and shows the icon that matches the type. Buffs show the texture over a blue or
 * red frame depending on isPlayer; states show the named sprite.
 */
namespace Game.Scene.Battle
{
	using UnityEngine;
	using Engine.Common;
	using Engine.Platforms.Unity.NGUI;
	using Master.Entity;
	using DG.Tweening;
	using Game.Scene.UI;
	
	public class BattleUnitStateCell : InteractionView
	{
		[SerializeField]
		private UITexture _icon = null;
		[SerializeField]
		private UISprite _iconSprite = null;
		[SerializeField]
		private UISprite _iconBack = null;
		[SerializeField]
		private UILabel _skillName = null;
		[SerializeField]
		private UILabel _skillInfo = null;

		private BattleUnitStateCellData _model = null;

		
		private void Awake()
		{
		}

		public void Init(BattleUnitStateCellData model)
		{	
			_model = model;

			_skillName.text = _model.name;
			_skillInfo.text = _model.description;

			
			// Both icons start disabled, so a type other than Buff or State shows no icon.
			this._icon.enabled = false;
			this._iconSprite.enabled = false;
			if(_model.type == StateType.Buff) {
				this._icon.enabled = true;

				this._icon.mainTexture = _model.smallIcon;
				if(model.isPlayer) {
					this._iconBack.spriteName = "frm_list_item_s_blue";
				} else {
					this._iconBack.spriteName = "frm_list_item_s_red";
				}
			} else if(_model.type == StateType.State) {
				// For State entries the frame sprite is left as it was.
				this._iconSprite.enabled = true;

				this._iconSprite.spriteName = _model.spriteName;
				
			}

		}

		void Start ()
		{
		
		}
		
		void Update ()
		{

		}
	}

	public class BattleUnitStateCellData
	{
		public StateType type;
		public string name;
		public string description;
		public string spriteName;
		public Texture smallIcon = null;	// 設定を容易にするため、デフォルトにしておく
		public bool isPlayer;

		/// <summary>
		/// Pairs with the Buff branch of Init, which reads smallIcon. The other constructor sets
		/// spriteName instead, which the State branch reads.
		/// </summary>
		public BattleUnitStateCellData(StateType type, string name, string description, Texture smallIcon, bool isPlayer) {
			this.type = type;
			this.name = name;
			this.description = description;
			this.smallIcon = smallIcon;
			this.isPlayer = isPlayer;
		}
		public BattleUnitStateCellData(StateType type, string name, string description, string spriteName, bool isPlayer) {
			this.type = type;
			this.name = name;
			this.description = description;
			this.spriteName = spriteName;
			this.isPlayer = isPlayer;
		}
	}
}
