/*
 * Builds and keeps the list of battlers for one side of a battle. The public AddBattler chooses a
 * concrete battler type from the player flag or, for non-players, from the unit's enemy category.
 * One of two private helpers then constructs that battler, appends it to the list and registers it
 * with the task executor so it is run. The battlers property returns that same list instance, so
 * callers see every added battler in the order it was added.
 */
using Engine;
using Game.Model.Proxy;

namespace Game.Battle {
	/// <summary>
	/// バトルで使うプレイヤー
	/// </summary>
	public class BattleParty {
		/// <summary>
		/// Filled only through the add helpers, and each entry here has also been handed to a task
		/// executor.
		/// </summary>
		private System.Collections.Generic.List<Battler.IBattler> _battlers;

		public BattleParty() {
			_battlers = new System.Collections.Generic.List<Battler.IBattler>();
		}

		/// <summary>
		/// Creates T by reflection, so T must declare a public constructor taking BattleInstance,
		/// BattleUnitProxy and int in that order; the new instance is stored and registered before
		/// it is returned.
		/// </summary>
		Battler.IBattler AddBattler<T>(BattleUnitProxy battleUnit, Engine.Common.TaskExecutor executor, BattleInstance bi, int placementIndex) where T : Battler.IBattler
		{
            Battler.IBattler battler = (Battler.IBattler)typeof(T).GetConstructor(new System.Type[] { typeof(BattleInstance), typeof(BattleUnitProxy), typeof(int) }).Invoke(new object[] { bi, battleUnit, placementIndex });
			_battlers.Add(battler);
			executor.AddTask(battler);
			return battler;
		}
        /// <summary>
        /// Treasure boxes use their own constructor, which takes a rarity between the battle unit
        /// and the placement index.
        /// </summary>
        private Battler.IBattler AddTreasure(BattleUnitProxy battleUnit, Engine.Common.TaskExecutor executor, BattleInstance bi,int rarity, int placementIndex)
        {
            Battler.TreasureBattler battler = new Battler.TreasureBattler(bi,battleUnit, rarity, placementIndex);

            _battlers.Add(battler);
            executor.AddTask(battler);
            return battler;
        }
        /// <summary>
        /// バトラーを追加
        /// </summary>
        /// <param name="battleUnit">キャラデータ</param>
        /// <param name="executor">実行管理オブジェクト</param>
        /// <param name="bi">バトルインスタンス</param>
        /// <param name="isPlayer">プレイヤーかどうか</param>
        /// <param name="placementIndex">配置位置</param>
        /// <returns>追加したバトラー</returns>
        public Battler.IBattler AddBattler(BattleUnitProxy battleUnit, Engine.Common.TaskExecutor executor, BattleInstance bi, bool isPlayer,int placementIndex)
		{
			// Players skip the category check entirely and always become a PlayerBattler.
			if (isPlayer) {
				return AddBattler<Battler.PlayerBattler>(battleUnit, executor, bi, placementIndex);
			}
            Battler.IBattler battler = null;
            // A category not listed below leaves battler null, so the method returns null and adds
            // nothing to the list or the executor.
            switch (battleUnit.enemyCategory) {
                case global::Master.Entity.EnemyCategoryType.ENEMY:
                case global::Master.Entity.EnemyCategoryType.OTHER:
                    battler = AddBattler<Battler.EnemyBattler>(battleUnit, executor, bi, placementIndex);
                    break;
                // Box material maps to rarity 0 to 4: wood 0, iron 1, copper 2, silver 3, gold 4.
                // For example, a TREASURE_BOX_SILVER unit calls AddTreasure with rarity 3.
                case global::Master.Entity.EnemyCategoryType.TREASURE_BOX_WOOD:
                    battler = AddTreasure(battleUnit, executor,bi,0, placementIndex);
                    break;
                case global::Master.Entity.EnemyCategoryType.TREASURE_BOX_IRON:
                    battler = AddTreasure(battleUnit, executor, bi, 1, placementIndex);
                    break;
                case global::Master.Entity.EnemyCategoryType.TREASURE_BOX_COPPER:
                    battler = AddTreasure(battleUnit, executor, bi, 2, placementIndex);
                    break;
                case global::Master.Entity.EnemyCategoryType.TREASURE_BOX_SILVER:
                    battler = AddTreasure(battleUnit, executor, bi, 3, placementIndex);
                    break;
                case global::Master.Entity.EnemyCategoryType.TREASURE_BOX_GOLD:
                    battler = AddTreasure(battleUnit, executor, bi, 4, placementIndex);
                    break;
                case global::Master.Entity.EnemyCategoryType.NPC_FRIEND:
                    battler = AddBattler<Battler.NPCFriendBattler>(battleUnit, executor, bi, placementIndex);
                    break;
                case global::Master.Entity.EnemyCategoryType.NPC_ENEMY:
                    battler = AddBattler<Battler.NPCEnemyBattler>(battleUnit, executor, bi, placementIndex);
                    break;
                case global::Master.Entity.EnemyCategoryType.NPC_INVISIBLE:
                    battler = AddBattler<Battler.NPCInvisibleBattler>(battleUnit, executor, bi, placementIndex);
                    break;
            }
            return battler;
        }
        /// <summary>
        /// 管理しているバトラー一覧
        /// </summary>
        /// <value>The battlers.</value>
        public System.Collections.Generic.List<Battler.IBattler> battlers { get { return _battlers; } }
        
    }

}
