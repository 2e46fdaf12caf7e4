/*
 * Shrinks a label horizontally so its displayed width stays within a set maximum, rechecking only
 * when the text changes.
 */
using UnityEngine;

namespace Engine.Platforms.Unity.NGUI
{
    [RequireComponent(typeof(UILabel))]
    [DisallowMultipleComponent, ExecuteInEditMode]
    public class LabelWidthCompress : MonoBehaviour
    {
        private UILabel _label;

        [SerializeField]
        private int _maxWidth;

        private string _buff;

        private void Awake()
        {
            _label                = GetComponent<UILabel>();
            // Resize freely makes the label's width follow its text, which LateUpdate then
            // measures.
            _label.overflowMethod = UILabel.Overflow.ResizeFreely;
        }

        private void LateUpdate()
        {
            if (_label.text != _buff)
            {
                _buff = _label.text;

                // A _maxWidth of 200 and a 250-wide label give an x scale of 0.8; a label that
                // fits has its scale reset to 1.
                if (_maxWidth < _label.width)
                {
                    _label.transform.localScale = new Vector3((float)_maxWidth / _label.width, 1f, 1f);
                }
                else
                {
                    _label.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
        }
    }
}
