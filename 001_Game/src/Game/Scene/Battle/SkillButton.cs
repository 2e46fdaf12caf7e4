/*
 * A battle skill button that shows a skill's name, a row of MP icons for its cost and an active
 * effect when the MP covers the cost. Holding the button shows a tooltip with the slot, name and
 * description, and releasing it hides the tooltip.
 */
using Engine.Platforms.Unity.NGUI;
using Game.Battle.Skill;
using Game.Scene.UI;
using Master.Entity;
using UnityEngine;

namespace Game.Scene.Battle
{
	public class SkillButton : InteractionView
	{
		[SerializeField]
		private UILabel _name;

		[SerializeField]
		private UISprite _activeEffectImage;

		[SerializeField]
		private GameObject _mpIconCell;

		private GameObject[] mpIcons;

		private int _slot;

		private UnitActiveSkill _master;

		private ToolTip _toolTip;

		private int _cost;

		private int _mp;

		public int slot
		{
			get
			{
				return _slot;
			}
		}

		public void Initialize(int slot, UnitActiveSkill master, UnitStatusCellData data, ToolTip toolTip)
		{
			_slot = slot;
			_master = master;
			_toolTip = toolTip;
			if (_master != null)
			{
				_name.text = _master.name;
				CreateMpIcons(master, data);
			}
			else
			{
				_name.text = "-";
				DestroyMpIcons();
			}
			UpdateStatus(0, 0);
			if (_toolTip != null)
			{
				_toolTip.SetActive(false);
			}
		}

		/// <summary>
		/// The icon count is the skill's MP cost under the unit's cost ratio divided by 10, with a
		/// minimum of 1. For a cost of 30 that is 3 icons: the serialized cell plus two copies at
		/// 15 and 30 units to the right.
		/// </summary>
		private void CreateMpIcons(UnitActiveSkill master, UnitStatusCellData data)
		{
			DestroyMpIcons();
			int iconCount = BattleActiveSkill.GetMPCost(master, data.mpCostRatio) / 10;
			if (iconCount == 0)
			{
				iconCount = 1;
			}
			mpIcons = new GameObject[iconCount];
			mpIcons[0] = _mpIconCell;
			for (int i = 1; i < iconCount; i++)
			{
				mpIcons[i] = UnityEngine.Object.Instantiate(_mpIconCell, _mpIconCell.transform.parent);
				mpIcons[i].transform.localPosition += new Vector3(15f, 0f, 0f) * i;
			}
		}

		private void DestroyMpIcons()
		{
			if (mpIcons != null)
			{
				for (int i = 1; i < mpIcons.Length; i++)
				{
					UnityEngine.Object.Destroy(mpIcons[i]);
				}
			}
		}

		/// <summary>
		/// The effect is shown only when a skill is assigned and cost &lt;= mp. Initialize passes 0
		/// and 0, so a button with a skill starts lit.
		/// </summary>
		public void UpdateStatus(int cost, int mp, bool immediate = false)
		{
			_cost = cost;
			_mp = mp;
			if (_master != null && _cost <= _mp)
			{
				_activeEffectImage.gameObject.SetActive(value: true);
			}
			else
			{
				_activeEffectImage.gameObject.SetActive(value: false);
			}
		}

		private void Start()
		{
		}

		private void Update()
		{
		}

		public override void Active()
		{
			base.Active();
		}

		public override void Inactive()
		{
			base.Inactive();
		}

		/// <summary>
		/// The tooltip is only shown when both a tooltip and a skill are present.
		/// </summary>
		protected override void OnPressed()
		{
			if (null == _toolTip || _master == null)
			{
				return;
			}
			_toolTip.Set(_slot, _master.name, _master.description);
			_toolTip.SetActive(true);
		}

		protected override void OnReleased()
		{
			if (null == _toolTip)
			{
				return;
			}
			_toolTip.SetActive(false);
		}
	}
}
