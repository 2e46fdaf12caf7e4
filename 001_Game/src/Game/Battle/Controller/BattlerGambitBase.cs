/*
 * Gambits that a battler can evaluate and execute. The base gambit scores 1 and does nothing when
 * executed. BattlerGambitStay keeps the score of 1 and, when executed, sends a Stay RPC request
 * with its battler as the only argument.
 */
using Game.Battle.Battler;
using Game.Battle.Controller.Gambit;

namespace Game.Battle.Controller
{
    public class BattlerGambitBase : IGambitExecutor
    {
        protected BattleInstance _bi;
        protected IBattler _battler;

        public BattlerGambitBase(BattleInstance bi, IBattler battler)
        {
            _bi = bi;
            _battler = battler;
        }

        /// <summary>
        /// Returns 1 unless overridden.
        /// </summary>
        public virtual float Evaluate()
        {
            return 1f;
        }

        public virtual void Execute(IBattleRpcFunction rpc)
        {
        }
    }

    public class BattlerGambitStay : BattlerGambitBase
    {
        public BattlerGambitStay(BattleInstance bi, IBattler battler)
            : base(bi, battler)
        {
        }

        public override float Evaluate()
        {
            return 1f;
        }

        public override void Execute(IBattleRpcFunction rpc)
        {
            // The request's argument array contains only the battler this gambit was created for.
            rpc.RpcSendRequest(BattlePlayer.RpcMethod.Stay, new object[] { _battler });
        }
    }

}
