/*
 * Holds, in public fields with no logic of its own, the battle setup data, receiver, cinema menu
 * view and clear and retreat callbacks.
 */
using System;
using Game.Battle;

namespace Game.Stage
{
	public class StageInitializer
	{
		public BattleSetupData battleSetupData;
		public BattleRpcFunctionReciever rpcFunctionReciever;

		public CinemaMenuView cinemaHUD;

		public Action onClear;
		public Action onRetreat;
	}
}
