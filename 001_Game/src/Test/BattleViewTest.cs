/*
 * Test screen for BattleView. After signing in and loading master data, it fills the footer unit
 * status with random values and gives the next and previous handlers random data as well. It also
 * logs each header setting change to the console and opens the menu.
 */
using System;
using System.Collections;
using Engine;
using Engine.Common;
using Game;
using Game.Scene.Battle;
using Master;
using UnityEngine;

namespace Test
{
	public class BattleViewTest : MonoBehaviour
	{
		[SerializeField]
		private BattleView battleView;
		
		private IEnumerator Start()
		{
			yield return Singleton<SyokikaManager>.instance.SignIn();
			yield return Singleton<SyokikaManager>.instance.GetMaster();

			// Both directions call the same generator, so paging just shows another random unit.
			battleView.footerView.unitStatusView.SetStatusData(GetNextBattlerStatus(1));
			battleView.footerView.unitStatusView.getStatusNext = () => { return GetNextBattlerStatus(1); };
			battleView.footerView.unitStatusView.getStatusPrev = () => { return GetNextBattlerStatus(-1); };
			
			battleView.headerView.onChangeControlType += (val) =>
			{
				Debug.Log(val);
			};

			battleView.headerView.onChangeAutoBattle += val =>
			{
				Debug.Log(val);
			};

			battleView.headerView.onChangeCameraDistance += val =>
			{
				Debug.Log(val);
			};

			battleView.ShowMenu();
		}

		private UnitStatusCellData GetNextBattlerStatus(int dir)
		{
			var status = new UnitStatusCellData();
			
			// Unity's integer Random.Range excludes the upper bound: hp is 1 to 99, hpMax 100 to
			// 199, mp 1 to 9 against a fixed max of 10, and level 1 to 998.
			status.hp = UnityEngine.Random.Range(1, 100);
			status.hpMax = UnityEngine.Random.Range(100, 200);
			status.mp = UnityEngine.Random.Range(1, 10);
			status.mpMax = 10;
			status.isDead = false;
			status.lv = UnityEngine.Random.Range(1, 999);
			status.name = "foo";
			status.mpCostRatio = 1.0f;
			
			// Slots 0 to 2 take the master active skills with ids 0, 1 and 2.
			status.activeSkills[0] = UnitActiveSkills.GetById(0);
			status.activeSkills[1] = UnitActiveSkills.GetById(1);
			status.activeSkills[2] = UnitActiveSkills.GetById(2);
			
			status.roleIconName = string.Empty;
			
			var maxTurnCount = Mathf.Min(2, 2);
			var turnIcons = new System.Collections.Generic.List<int>();
			for (var i = 0; i < maxTurnCount; i++)
			{
				turnIcons.Add(i+1);
			}
			
			status.charaImageName = string.Empty;

			var buffs = new System.Collections.Generic.List<UnitStatusCellData.InstantState>();
			var debuffs = new System.Collections.Generic.List<UnitStatusCellData.InstantState>();
			var lastDecreaseBuffs = new System.Collections.Generic.List<string>();
			
			for (var i = 0; i < UnityEngine.Random.Range(1, 5); i++)
			{
				// Range(-1, 2) yields -1, 0 or 1, so about one entry in three becomes a debuff.
				if (UnityEngine.Random.Range(-1, 2) < 0)
				{
					debuffs.Add(new UnitStatusCellData.InstantState(null,
						UnityEngine.Random.Range(1, 5),
						UnityEngine.Random.Range(1, 5)));
				}
				else
				{
					buffs.Add(new UnitStatusCellData.InstantState(null,
						UnityEngine.Random.Range(1, 5),
						UnityEngine.Random.Range(1, 5)));
				}
			}

			return status;
		}
		
		void Update()
		{

		}
	}
}
