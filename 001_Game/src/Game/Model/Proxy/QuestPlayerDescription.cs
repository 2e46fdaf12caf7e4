/*
 * Describes one player in a quest team by id, name and a master flag. The parameterless
 * constructor makes a placeholder with id -1, which isEmpty detects. Only isMaster can change
 * after construction.
 */
using Engine.Common;

namespace Game.Model.Proxy
{
    public class QuestPlayerDescription
    {
        private int _id;
        private string _name;
        private bool _isMaster;

        public QuestPlayerDescription(int id, string name, bool isMaster)
        {
            _id = id;
            _name = name;
            _isMaster = isMaster;
        }

        public QuestPlayerDescription()
        {
            _id = -1;
            _isMaster = false;
        }

        public int id
        {
            get { return _id; }
        }

        public string name
        {
            get { return _name; }
        }

        public bool isMaster
        {
            get { return _isMaster; }
            set { _isMaster = value; }
        }

        public bool isEmpty
        {
            get { return this._id == -1; }
        }


    }
}
