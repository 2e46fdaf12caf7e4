/*
 * Shows one required material slot: a numbered spot sprite, the stock count, and the material icon
 * moved onto an anchor. Consume subtracts one use from the stock, and the count turns red whenever
 * the stock is below what one use requires.
 */
using UnityEngine;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity;

namespace Game.Scene.Equipment
{
    public class SourceInventoryView : MonoBehaviour
    {
        [SerializeField]
        UISprite _indexSprite;

        [SerializeField]
        UILabel _countLabel;

        [SerializeField]
        Transform _iconAnchor;

        int _require;
        int _stock;

        public void Initialize(int index, int require, int stock, InteractionView icon)
        {
            _require = require;
            _stock = stock;

            // Only a sprite name containing "spot1" changes, e.g. index 3 gives "spot3". After one
            // replacement the name no longer contains "spot1", so a second Initialize leaves it
            // alone.
            _indexSprite.spriteName = _indexSprite.spriteName.Replace("spot1", "spot" + index);

            UpdateLabel();

            icon.transform.ResetTo(_iconAnchor);
        }

        public void Consume()
        {
            // For example, with stock 5 and require 3, one Consume leaves 2, shown in red; further
            // calls can take the stock negative.
            _stock -= _require;
            UpdateLabel();
        }

        void UpdateLabel()
        {
            _countLabel.text = _stock.ToString();
            _countLabel.color = Color.white;
            if (_stock < _require)
            {
                _countLabel.color = Color.red;
            }
        }
    }
}
