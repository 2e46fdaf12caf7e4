/*
 * Holds one team's index, name, per-team player count, monster flag and player list. AddPlayer
 * moves a description already present to the end instead of duplicating it. RemovePlayer deletes a
 * player by id. The list setter replaces the whole list.
 */
using System.Collections.Generic;
using Engine.Common;

namespace Game.Model.Proxy
{

    public class TeamEntity
    {
        private int _teamIndex;
        private string _name;
        private List<QuestPlayerDescription> _playerList = new List<QuestPlayerDescription>();
        private bool _isMonster;
        /// <summary>
        /// AddPlayer does not check the list length against this count.
        /// </summary>
        private int _playerPerTeam;

        public TeamEntity(int teamIndex, string name, int playerPerTeam, bool isMonster = false)
        {
            _teamIndex = teamIndex;
            _name = name;
            _playerPerTeam = playerPerTeam;
            _isMonster = isMonster;
        }

        public int teamIndex
        {
            get { return _teamIndex; }
        }

        public string name
        {
            get { return _name; }
        }

        public List<QuestPlayerDescription> playerList
        {
            get { return _playerList; }
            set { _playerList = value; }
        }

        /// <summary>
        /// QuestPlayerDescription does not override equality, so Contains matches the same
        /// instance, not the same id. Re-adding that instance moves it to the end of the list.
        /// </summary>
        public void AddPlayer(QuestPlayerDescription desc)
        {
            if (_playerList.Contains(desc))
            {
                _playerList.Remove(desc);
            }

            _playerList.Add(desc);
        }

        /// <summary>
        /// Scans from the end and removes only the last entry with that id. An unknown id leaves
        /// the list unchanged.
        /// </summary>
        public void RemovePlayer(int playerID)
        {
            for (var i = this._playerList.Count - 1; i >= 0; i--)
            {
                if (playerID == this._playerList[i].id)
                {
                    this._playerList.RemoveAt(i);
                    break;
                }
            }
        }

        public bool isMonster
        {
            get { return _isMonster; }
        }

        public int playerPerTeam
        {
            get { return _playerPerTeam; }
        }
    }
}
