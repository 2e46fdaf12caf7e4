/*
 * Battle-side receiver for UI events: team list updates, log lines and whether buttons are active.
 */
using UnityEngine;
using System.Collections.Generic;

using Game.Model.Proxy;

namespace Game.Battle
{
	/// <summary>
	/// バトル中の UI オブジェクトから、バトル本体へのイベント伝達
	/// </summary>
	public interface IBattleUIEventHander
	{	
		void OnUpdateTeam( List<QuestPlayerDescription> playerList );
		void OnUpdateLog( string[] log );
		void OnSetButtonActive(bool active);
	}
}
