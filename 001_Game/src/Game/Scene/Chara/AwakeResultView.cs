/*
 * Lists what an awakening improved. Show compares the before and after stats and skill slots,
 * collects one text line per change in _diff, then adds a label for each line to the scroll list
 * with a slide-in and a particle effect, 0.2 s apart, and finally shows the button.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Master;
using Engine.Platforms.Unity.NGUI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Game.Model.Proxy;

using Master.Entity;

namespace Game.Scene.Chara
{
	public class AwakeResultView : MonoBehaviour
	{
		[SerializeField]
		private SomehowScrollView _list;
		[SerializeField]
		private GameObject _button;
		[SerializeField]
		private UILabel _labelSrc;

		/// <summary>
		/// Filled by Show and read by its label loop; Show does not empty it first.
		/// </summary>
		private List<string> _diff = new List<string>();

		/// <summary>
		/// Only increases are recorded; for example before 120 and after 150 adds a line with 30,
		/// while an equal or lower value adds nothing.
		/// </summary>
		void IntDiff(string name, int before, int after)
		{
			if (before < after)
			{
				_diff.Add(name + "が" + (after - before) + "上がった");
			}
		}

		/// <summary>
		/// Any change of slot id counts as a newly learned skill; the line uses the name of the
		/// after skill found by its id.
		/// </summary>
		void ActiveSkillDiff(int before, int after)
		{
			if (before != after)
			{
				UnitActiveSkill skill = UnitActiveSkills.GetById(after);
				_diff.Add(skill.name + "を覚えた");
			}
		}

		void AutoSkillDiff(int before, int after)
		{
			if (before != after)
			{
				UnitAutoSkill skill = UnitAutoSkills.GetById(after);
				_diff.Add(skill.name + "を覚えた");
			}
		}

		public IEnumerator Show(UserCharacterProxy before, UserCharacterProxy after)
		{
			IntDiff("HP", before.hp, after.hp);
			IntDiff("攻撃", before.strength, after.strength);
			IntDiff("防御", before.defence, after.defence);
			IntDiff("魔防", before.magicalDefence, after.magicalDefence);
			IntDiff("速さ", before.agility, after.agility);
			IntDiff("移動", before.movementValue, after.movementValue);
			IntDiff("初期MP", before.mp_initial, after.mp_initial);
			IntDiff("最大MP", before.mp_max, after.mp_max);

			ActiveSkillDiff(before.activeSkillId1, after.activeSkillId1);
			ActiveSkillDiff(before.activeSkillId2, after.activeSkillId2);
			AutoSkillDiff(before.autoSkillId1, after.autoSkillId1);
			AutoSkillDiff(before.autoSkillId2, after.autoSkillId2);
			AutoSkillDiff(before.autoSkillId3, after.autoSkillId3);
			AutoSkillDiff(before.autoSkillId4, after.autoSkillId4);

			_list.gameObject.SetActive(true);
			_list.Initialize();
			// One label per recorded line, each waiting 0.2 s so the lines appear one after
			// another.
			for (int i = 0; i < _diff.Count; ++i)
			{
				UILabel label = Instantiate<UILabel>(_labelSrc);
				label.transform.ResetTo(this);

				label.text = _diff[i];

				_list.AddWidget(label);
				// Starts 500 units to the right and slides to x 0 in 0.2 s, the same length as the
				// wait below.
				label.transform.localPosition += Vector3.right * 500;
				label.transform.DOLocalMoveX(0, 0.2f);
				MonoBehaviourExtension.SetActive(label, true);
				label.GetComponent<WidgetParticleEmitter>().Set();
				yield return new WaitForSeconds(0.2f);
			}

			// Shown only after the last line has appeared.
			_button.SetActive(true);
		}
	}
}
