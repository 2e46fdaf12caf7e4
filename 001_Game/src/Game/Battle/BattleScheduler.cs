/*
 * Keeps the turn order of every battler that can act and walks it one battler at a time. Battlers
 * enter through a reserve list that is merged into the order at each UpdateSchedule.
 * UpdateSchedule then sorts by speed, bumps the turn counter and selects the first living battler.
 * ChangeToNextBattler moves forward past dead battlers, and at the end of the order it runs the
 * turn-end coroutine and starts a new sorted turn. activeBattlerList and timelineBattlerList are
 * views of the living battlers, rebuilt whenever the selection changes. Initialize must run before
 * the current* getters are reliable.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Battle.Battler;

namespace Game.Battle
{
	[System.Serializable]
	public class BattleScheduler
	{
	    [UnityEngine.SerializeField]
		private int _btlrIdx;
		[UnityEngine.SerializeField]
		public bool finishReplacement = false;
		[UnityEngine.SerializeField]
		public bool needChange = false;
		[UnityEngine.SerializeField]
		private int _currentTurnCount = 0;
		[UnityEngine.SerializeField]
		public bool needOnRevive;

  [System.NonSerialized]
    private List<BattlerPointer> _pointer;
    [System.NonSerialized]
    private List<BattlerPointer> _reservePointer;

    [System.NonSerialized]
    private BattleTeam[] _teams;

  private System.Action<BattleScheduler> _onUpdateSchedule;
  
  /// <summary>
  /// The lists must exist before AddBattler runs. After the merge at the end, _pointer holds
  /// construction order until Initialize sorts it.
  /// </summary>
  public BattleScheduler(BattleTeam[] teams, System.Action<BattleScheduler> onUpdateSchedule)
		{
			_teams = teams;
			_onUpdateSchedule = onUpdateSchedule;

			_pointer = new List<BattlerPointer>();
	    activeBattlerList = new List<BattlerPointer>();
	    timelineBattlerList = new List<BattlerPointer>();

			_reservePointer = new List<BattlerPointer>();
			for (int teamIndex = 0; teamIndex < _teams.Length; ++ teamIndex)
			{
				var team = _teams[teamIndex];
				for (int partyIndex = 0; partyIndex < team.parties.Count; ++ partyIndex)
				{
					var party = team.parties[partyIndex];
					for (int battlerIndex = 0; battlerIndex < party.battlers.Count; ++ battlerIndex)
					{
						var battler = party.battlers[battlerIndex];
						AddBattler(battler, new BattlerPointer(teamIndex, partyIndex, battlerIndex));
					}
				}
			}

			UpdateReserved();
		}

    public IBattler currentBattler
		{
			get
			{
				// Resolves the stored team, party and battler indices against _teams.
				var pointer = _pointer[_btlrIdx];
				return _teams[pointer.teamIndex].parties[pointer.partyIndex].battlers[pointer.battlerIndex];
			}
		}

    public int currentBattlerSchedulerIndex
    {
      get { return _btlrIdx; }
    }
    
    public int currentTeamIndex {
			get { return _pointer[_btlrIdx].teamIndex; }
		}
		public int currentPartyIndex {
			get { return _pointer[_btlrIdx].partyIndex; }
		}
		public int currentBattlerIndex {
			get { return _pointer[_btlrIdx].battlerIndex; }
		}

    public List<BattlerPointer> activeBattlerList { get; private set; }

    public List<BattlerPointer> timelineBattlerList { get; private set; }

    /// <summary>
    /// Returns -1 both for pointers never scheduled and for battlers that are dead, since dead ones
    /// are left out of the list.
    /// </summary>
    public int GetSchedulerActiveBattlerIndex(BattlerPointer bp)
    {
      for (var i = 0; i < activeBattlerList.Count; i++)
      {
        if (activeBattlerList[i] == bp)
        {
          return i;
        }
      }
      
      return -1;
    }
    
    public int GetSchedulerTimelineBattlerIndex(BattlerPointer bp)
    {
      for (var i = 0; i < timelineBattlerList.Count; i++)
      {
        if (timelineBattlerList[i] == bp)
        {
          return i;
        }
      }

      return -1;
    }
    
		public int currentTurnCount { get { return _currentTurnCount; }}
		/// <summary>
		/// True when no living battler follows the current one in this turn's order.
		/// </summary>
		public bool isEndTurn { get { return GetNextBattlerIndex(_btlrIdx + 1) < 0; }}

		public void AddBattler(Battler.IBattler battler, BattlerPointer pointer)
		{
			// Battlers without hasAction never get a slot, so they never become currentBattler.
			if(battler.hasAction)
			  _reservePointer.Add(pointer);
		}

		private void UpdateReserved()
		{
			if (_reservePointer.Count <= 0)
				return;
			
			_pointer.AddRange(_reservePointer);
			_reservePointer.Clear();
		}

  public void UpdateSchedule(bool show)
   {
      UpdateReserved();
      // Sorts by speed, highest first. For speeds 12 and 8, the battler with 12 goes first. Ties
      // go to the lower teamIndex, then the lower battlerIndex. Party is not compared, and
      // List.Sort is unstable, so pairs equal on all three keys may come out in either order.
      _pointer.Sort((BattlerPointer x, BattlerPointer y) =>
      {
        int xSpeed = _teams[x.teamIndex].parties[x.partyIndex].battlers[x.battlerIndex].property.combatParameters.speedValue;
        int ySpeed = _teams[y.teamIndex].parties[y.partyIndex].battlers[y.battlerIndex].property.combatParameters.speedValue;
        if (xSpeed < ySpeed) return 1;
        if (xSpeed > ySpeed) return -1;
        if (x.teamIndex < y.teamIndex) return -1;
        if (x.teamIndex > y.teamIndex) return 1;
        if (x.battlerIndex < y.battlerIndex) return -1;
        if (x.battlerIndex > y.battlerIndex) return 1;
        return 0;
      });
      // Initialize sets the counter to -1 so that its first schedule yields turn 0.
      ++ _currentTurnCount;
      _btlrIdx = GetNextBattlerIndex(0);
      UpdateLiveBattlerList();
      if (show)
        _onUpdateSchedule.Invoke(this);
    }

    /// <summary>
    /// Keeps sorted order. Every timeline entry is also an active entry, minus battlers that cannot
    /// show in the footer and timeline.
    /// </summary>
    public void UpdateLiveBattlerList()
    {
      activeBattlerList.Clear();
      timelineBattlerList.Clear();

      foreach (var pointer in _pointer)
      {
        var battler = _teams[pointer.teamIndex].parties[pointer.partyIndex].battlers[pointer.battlerIndex];
        if (battler.property.isDead)
          continue;

        activeBattlerList.Add(pointer);
        
        if (battler.canShowFooterAndTimeline)
          timelineBattlerList.Add(pointer);
      }
    }
    
    public void Initialize(bool show)
		{
			_currentTurnCount = -1;
			UpdateSchedule(show);
		}

		private int GetNextBattlerIndex(int next)
		{
			for (int i = next; i < _pointer.Count; ++ i)
			{
				var pointer = _pointer[i];
				if (_teams[pointer.teamIndex].parties[pointer.partyIndex].battlers[pointer.battlerIndex].property.isDead)
					continue;
				return i;
			}
			return -1;
		}

		// 現在戦闘中のキャラクターより後に行動するキャラクターの中に引数のBattlerと同一のものがあるかどうか
		public bool hasActed(BattlerPointer battler)
		{
			// Scans only the battlers after the current one. It returns false when the given
			// battler is still alive and waiting later in this turn. It returns true for the
			// current battler itself, for earlier, dead or unscheduled ones.
			for (int i=_btlrIdx+1; i < _pointer.Count; i++)
			{
				var pointer = _pointer[i];
				if (_teams[pointer.teamIndex].parties[pointer.partyIndex].battlers[pointer.battlerIndex].property.isDead)
					continue;
				if (pointer == battler)
					return false;
			}
			return true;
		}

		/// <summary>
		/// needChange is set on every call. If a later living battler exists, the coroutine ends
		/// immediately on it. Otherwise the turn-end enumerator is yielded so a Unity coroutine
		/// waits for it, and then the order is rebuilt and the turn counter increases.
		/// </summary>
		public IEnumerator ChangeToNextBattler(System.Func<IEnumerator> onTurnEnd, System.Action onTurnStart)
		{
			needChange = true;
			int next = GetNextBattlerIndex(_btlrIdx+1);
			if (next >= 0)
			{
				_btlrIdx = next;
				UpdateLiveBattlerList();
				yield break;
			}

			if (onTurnEnd != null)
				yield return onTurnEnd();
			
			UpdateSchedule(true);
			_btlrIdx = GetNextBattlerIndex(0);
			if (onTurnStart != null)
				onTurnStart();
		}
	}
}
