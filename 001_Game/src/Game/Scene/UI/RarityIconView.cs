/*
 * Shows a unit's rarity either as a row of star sprites cloned from a template into a UIGrid or as
 * a single awakened icon chosen by sub-rarity. Create loads the prefab from Resources and
 * instantiates it, and Init parents it, scales it and builds the first display. UpdateRarity
 * reuses the star list, adding clones as needed and toggling which ones are visible, and OnDestroy
 * destroys the clones.
 */
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.UI
{
    public class RarityIconView : MonoBehaviour
    {
        [SerializeField] private UIGrid _grid;
        [SerializeField] private UISprite _icon;
        [SerializeField] private List<UISprite> _awakeIcon;

        /// <summary>
        /// Star clones are only ever added, never removed, so lowering the rarity just hides the
        /// extra stars.
        /// </summary>
        private List<UISprite> _stars = new List<UISprite>();
        /// <summary>
        /// Taken from the template in Awake and overwritten by Init, then given to every new star.
        /// </summary>
        private int _depth;

        /// <summary>
        /// Passes a sub-rarity of 0, so this overload always builds stars.
        /// </summary>
        public static RarityIconView Create(int rarity, Transform parent, int depth = 0, float scale = 0.6f)
        {
            RarityIconView source = (Resources.Load("Scene/UI/RarityIconView") as GameObject).GetComponent<RarityIconView>();
            RarityIconView component = Instantiate(source);
            component.Init(rarity, 0, parent, depth, scale);
            return component;
        }

        public static RarityIconView Create(Master.Entity.Unit unit, Transform parent, int depth = 0, float scale = 0.6f, bool pivot_left = false)
        {
            RarityIconView source = (Resources.Load("Scene/UI/RarityIconView") as GameObject).GetComponent<RarityIconView>();
            RarityIconView component = Instantiate(source);
            component.Init(unit.rarity, unit.sub_rarity, parent, depth, scale, pivot_left);
            return component;
        }

        /// <summary>
        /// The clone is parented under the grid and activated explicitly, so it shows whatever the
        /// template's active state is.
        /// </summary>
        private UISprite CreateIcon()
        {
            UISprite instance = Instantiate(_icon);
            instance.transform.ResetTo(_grid.transform);
            instance.depth = _depth;
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Init(int rarity, int sub_rarity, Transform parent, int depth, float scale, bool pivot_left = false)
        {
            _depth = _icon.depth = depth;

            if(pivot_left)
            {
                _grid.pivot = UIWidget.Pivot.Left;
                foreach(var icon in _awakeIcon)
                {
                    icon.pivot = UIWidget.Pivot.Left;
                }
            }

            // A sub-rarity of 1 shows _awakeIcon[0], and no stars are created in that case.
            // sub_rarity must not exceed the number of awake icons.
            if (0 < sub_rarity)
            {
                _awakeIcon[sub_rarity - 1].SetActive(true);
                _awakeIcon[sub_rarity - 1].depth = _depth;
            }
            else
            {
                for(int index = 0; index < rarity; index++)
                {
                    UISprite instance = CreateIcon();
                    _stars.Add(instance);
                }
            }
            transform.ResetTo(parent);
            transform.localScale = Vector3.one * scale;
        }

        public void UpdateRarity(int rarity)
        {
            // Grows the list only as far as needed. For example, with 3 stars a rarity of 5
            // creates 2 more, while a rarity of 2 gives a negative diff, skips the loop and hides
            // the third star below.
            int diff = rarity - _stars.Count;
            for (int index = 0; index < diff; index++)
            {
                UISprite instance = CreateIcon();
                _stars.Add(instance);
            }

            for (int index = 0; index < _stars.Count; index++)
            {
                var star = _stars[index];
                star.gameObject.SetActive(index < rarity);
            }

            // Re-lays out the grid after the changes in star visibility.
            _grid.Reposition();
        }

        /// <summary>
        /// For an awakened unit, every star is hidden and only the matching awake icon is shown.
        /// Otherwise every awake icon is hidden and the star count takes over.
        /// </summary>
        public void UpdateRarity(Master.Entity.Unit unit)
        {
            if (0 < unit.sub_rarity)
            {
                for (int index = 0; index < _stars.Count; index++)
                {
                    _stars[index].gameObject.SetActive(false);
                }
                for(int index =0; index < _awakeIcon.Count; index++)
                {
                    _awakeIcon[index].SetActive(index == unit.sub_rarity - 1);
                    _awakeIcon[index].depth = _depth;
                }
                _grid.Reposition();
                return;
            }
            foreach (var icon in _awakeIcon)
            {
                icon.SetActive(false);
            }
            UpdateRarity(unit.rarity);
        }

        void Awake()
        {
            _depth = _icon.depth;
        }

        /// <summary>
        /// Destroys each star clone made by CreateIcon.
        /// </summary>
        void OnDestroy()
        {
            if (null == _stars)
            {
                return;
            }

            for (int index = 0; index < _stars.Count; index++)
            {
                Destroy(_stars[index].gameObject);
            }
        }
    }
}
