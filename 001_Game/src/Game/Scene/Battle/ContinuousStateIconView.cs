/*
 * Cycles a single sprite through a unit's continuous state icons, changing it every half second.
 * SetData resets the timer and the index. Update does nothing until data has been set, hides the
 * sprite while the list is empty, and otherwise advances one icon per interval. With three states
 * the icons show as 0, 1, 2, 0, and so on.
 */
using Engine.Platforms.Unity.NGUI;
using UnityEngine;

namespace Game.Scene.Battle
{
    public class ContinuousStateIconView : MonoBehaviour
    {
        [SerializeField]
        private UISprite _iconContinuousState;
        private int _continuousIconIndex;
        private UnitStatusCellData _data;

        private float wait;

        public void SetData(UnitStatusCellData data)
        {
            _data = data;
            // Setting the timer to zero means the first Update after SetData refreshes the icon at
            // once.
            wait = 0f;
            _continuousIconIndex = 0;
        }

        // Use this for initialization
        void Awake()
        {
            _iconContinuousState.enabled = false;
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (_data == null) { return; }

            wait -= Time.deltaTime;
            if (wait < 0f)
            {
                wait = 0.5f;
                // Requires continuousStateList to be non-null once data is set.
                _iconContinuousState.enabled = _data.continuousStateList.Length > 0;
                if (_iconContinuousState.enabled)
                {
                    // Wraps the index if the list has become shorter since the last tick. The
                    // check after the increment wraps when the last icon has just been shown.
                    if (_continuousIconIndex >= _data.continuousStateList.Length)
                    {
                        _continuousIconIndex = 0;
                    }
                    _iconContinuousState.spriteName = _data.continuousStateList[_continuousIconIndex++].state.iconName;
                    if (_continuousIconIndex >= _data.continuousStateList.Length)
                    {
                        _continuousIconIndex = 0;
                    }
                }
                else
                {
                    _continuousIconIndex = 0;
                }
            }
        }
    }
}
