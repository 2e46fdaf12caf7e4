/*
 * Shows a count from 0 to 10 as ten dot sprites, enabling the first count of them and disabling
 * the rest.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.Equipment
{
    public class TenDotsView : MonoBehaviour
    {
        [SerializeField] UISprite _state1;
        [SerializeField] UISprite _state2;
        [SerializeField] UISprite _state3;
        [SerializeField] UISprite _state4;
        [SerializeField] UISprite _state5;
        [SerializeField] UISprite _state6;
        [SerializeField] UISprite _state7;
        [SerializeField] UISprite _state9;
        [SerializeField] UISprite _state8;
        [SerializeField] UISprite _state10;

        List<UISprite> _stateList;

        void Awake()
        {
            // The list follows dot order 1 to 10 regardless of the order in which the fields are
            // declared; index i is dot i + 1.
            _stateList = new List<UISprite>()
            {
                _state1, _state2, _state3, _state4, _state5,
                _state6, _state7, _state8, _state9, _state10,
            };

            // Starts with every dot hidden. UpdateView needs this list, so calling it before Awake
            // would fail.
            UpdateView(0);
        }

        public void UpdateView(int count)
        {
            // Out-of-range counts are clamped, e.g. 13 shows all ten dots and -3 shows none.
            count = Mathf.Clamp(count, 0, 10);

            for (int i = 0; i < count; ++i)
            {
                _stateList[i].enabled = true;
            }
            for (int i = count; i < 10; ++i)
            {
                _stateList[i].enabled = false;
            }
        }
    }
}
