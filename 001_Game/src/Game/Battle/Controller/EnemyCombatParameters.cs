/*
 * Enemy variant of CombatParameters: movement is forced to 0 while BattleRuler.canEnemyMove is
 * false, and deserialization reuses the base routine and returns the result as this type.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using Game.Battle.Controller;
using Game.Battle.Battler;

namespace Game.Battle.Controller
{
	[Serializable]
	public class EnemyCombatParameters : CombatParameters
	{
		public EnemyCombatParameters (IBattler battler, int autoSkillCount) : base(battler, autoSkillCount) {}

		public override int movementValue  {
			get {
				// The rule is read on each access, so changing it takes effect at once.
				if (BattleRuler.canEnemyMove) {
					return base.movementValue;
				}
				else return 0;
			}
		}

		#region シリアライズ

		public static new EnemyCombatParameters Deserialize (Stream stream)
		{
			// The base rebuilds the non-serialized dictionaries that the formatter leaves null.
			return (EnemyCombatParameters)CombatParameters.Deserialize (stream);
		}
		#endregion
	}
}
