/*
 * Shows a unit's MP as a row of icons, each standing for 10 MP, plus a label giving the MP.
 * UpdateMpIconStatus stores the cell data, rebuilds the row only when the icon count changes, and
 * lights the filled icons. Every frame, Update then makes the icons that the reserved active skill
 * would spend blink.
 */
using UnityEngine;

namespace Game.Scene.Battle
{
	public class MagicPointInfoView : MonoBehaviour
	{
		[SerializeField]
		private MagicPointIconCell cell;

		[SerializeField]
		private UILabel _valueText;

		private float _animWait;

		private MagicPointIconCell[] mpIcons;

		private UnitStatusCellData _data;

		/// <summary>
		/// The icon count is mpMax / 10 with a minimum of 1, so an mpMax of 45 gives 4 icons.
		/// Element 0 is the serialized cell itself, and each copy sits 18 units further right.
		/// </summary>
		private void CreateMpIcons(UnitStatusCellData data)
		{
			int iconCount = data.mpMax / 10;
			if (mpIcons != null && iconCount != mpIcons.Length)
			{
				DestroyMpIcons();
			}
			if (mpIcons != null)
			{
				return;
			}
			if (iconCount == 0)
			{
				iconCount = 1;
			}
			mpIcons = new MagicPointIconCell[iconCount];
			mpIcons[0] = cell;
			for (int i = 1; i < iconCount; i++)
			{
				mpIcons[i] = UnityEngine.Object.Instantiate(cell.gameObject, cell.gameObject.transform.parent).GetComponent<MagicPointIconCell>();
				mpIcons[i].gameObject.transform.localPosition += new Vector3(18f, 0f, 0f) * i;
			}
		}

		/// <summary>
		/// Index 0 is skipped because it is the scene's own cell, which is kept for the next
		/// rebuild.
		/// </summary>
		private void DestroyMpIcons()
		{
			if (mpIcons != null)
			{
				for (int i = 1; i < mpIcons.Length; i++)
				{
					UnityEngine.Object.Destroy(mpIcons[i].gameObject);
				}
				mpIcons = null;
			}
		}

		public void UpdateMpIconStatus(UnitStatusCellData data)
		{
			_data = data;
			CreateMpIcons(data);
			int onCount = data.mp / 10;
			for (int i = 0; i < mpIcons.Length; i++)
			{
				mpIcons[i].SetOn(i < onCount);
			}
			int mpCost = Game.Battle.Skill.BattleActiveSkill.GetMPCost(_data.activeSkills[_data.reservedActiveSkillIndex], _data.mpCostRatio);
			if (mpCost > 0)
			{
				// When the skill costs MP, the label shows the MP left after casting it, in
				// orange. For example, 35 MP with a cost of 20 shows 15.
				_valueText.text = "[ff8800]" + (data.mp - mpCost) + "[ffffff]";
			}
			else
			{
				_valueText.text = $"{data.mp}";
			}
		}

		private void Update()
		{
			if (mpIcons != null && _data != null)
			{
				int onCount = _data.mp / 10;
				int costCount = Game.Battle.Skill.BattleActiveSkill.GetMPCost(_data.activeSkills[_data.reservedActiveSkillIndex], _data.mpCostRatio) / 10;
				for (int i = 0; i < onCount; i++)
				{
					if (i < onCount - costCount)
					{
						mpIcons[i].SetOn(on: true);
					}
					else
					{
						// With 35 MP and a cost of 20, onCount is 3 and costCount is 2, so icon 0
						// stays lit and icons 1 and 2 pulse.
						mpIcons[i].SetAlpha(Mathf.Abs(Mathf.Sin(_animWait * Mathf.PI)));
					}
				}
				// _animWait falls by 2 per second and wraps to 1 at zero, so |sin| completes one
				// pulse every half second.
				_animWait -= Time.deltaTime * 2f;
				if (_animWait <= 0f)
				{
					_animWait = 1f;
				}
			}
		}
	}
}
