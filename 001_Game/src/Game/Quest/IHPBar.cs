/*
 * An on-screen HP bar that is positioned, updated from UnitStatusCellData, and shows buff
 * animations and a rotate arrow; it also owns a target icon.
 */
using Game.Battle.Battler;
using UnityEngine;
using Game.Scene.Battle;

namespace Game.Quest
{
	public interface IHPBar
	{
		ITargetIcon targetIcon { get; }

		void SetActive( bool enable );

		Vector3 displlayOffset { get; set; }

		string name { get; set; }

		void Display( Vector3 position );

		void UpdateStatus( UnitStatusCellData data, bool immediate = false );

		void ShowBuffAnim( bool isAdd, bool isDebaff, float delay, string iconName );

		void ShowRotateArrow( bool show );

		void Destroy();
	}
}
