/*
 * Shows one of several focus markers, picked by using the FocusType value as an index into _icons.
 * Each call to SetActive restarts that marker's UITweener animations from the beginning. Awake
 * hides every marker. Init must run before SetActive, because it picks the marker and caches its
 * tweens.
 */
using UnityEngine;
using DG.Tweening;

namespace Game.Scene.UI
{
    public class FocusIcon : MonoBehaviour
    {
        public enum FocusType
        {
            SpotType,
            QuestType,
            AreaType,
        }
        /// <summary>
        /// Order must match FocusType: index 0 SpotType, 1 QuestType, 2 AreaType. A shorter array
        /// makes Init throw for the missing types.
        /// </summary>
        public GameObject[] _icons;
        UITweener[] _tweens;
        FocusType _type;

        public void Init(FocusType type)
        {
            _type = type;
            GameObject focusObj = _icons[(int)_type];
            _tweens = focusObj.GetComponentsInChildren<UITweener>();
        }

        public void SetPosition(Vector3 pos)
        {
            transform.localPosition = pos;
        }

        public void SetActive(bool enable)
        {
            GameObject focusObj = _icons[(int)_type];
            focusObj.gameObject.SetActive(enable);
            // The tweens are restarted on both enable and disable.
            foreach (var tween in _tweens)
            {
                if (null != tween)
                {
                    tween.ResetToBeginning();
                    tween.PlayForward();
                }
            }
        }

        void Awake()
        {
            gameObject.SetActive(true);
            foreach (var icon in _icons)
            {
                icon.SetActive(false);
            }
        }

        void Start()
        {

        }

        void Update()
        {
        }

        void OnDestroy()
        {

        }
    }
}
