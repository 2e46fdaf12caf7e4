/*
 * Inventory grid cell that wraps a CharacterIconView for a UserCharacterProxy and implements
 * IInventoryIconView. Create loads the cell prefab from Resources, clones it under the given
 * parent and resets its transform; the second overload also initializes it with a model and no
 * executor. Initialize creates the inner icon under _iconAnchor only on the first call and sends
 * its input to this cell. It then initializes the icon with the new model and clears focus, so the
 * same cell can be reused for another character. model, ShowCharacterDetailView and IconColor all
 * pass through the inner icon, so they need Initialize to have run first. Focus, embedded and
 * badge only switch child objects on or off.
 */
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Model.Proxy;
using UnityEngine;

namespace Game.Scene.Chara
{
    /// <summary>
    /// キャラアイコンセル
    /// </summary>
    public class CharacterIconCell : Engine.Platforms.Unity.NGUI.InteractionView, Game.Scene.UI.IInventoryIconView<Game.Model.Proxy.UserCharacterProxy>
    {
        //==============================
        // Inspector
        //==============================
        [SerializeField]
        GameObject _iconFocus;
        [SerializeField]
        UISprite _embedded;

        [SerializeField]
        UISprite _badge;

        [SerializeField]
        Transform _iconAnchor;

        //==============================
        // Member
        //==============================
        Engine.Common.TaskExecutor _te;
        /// <summary>
        /// Created on the first Initialize and kept for later calls.
        /// </summary>
        CharacterIconView _iconView;
        CharacterDetailView _characterDetailView;

        //==============================
        // Propety
        //==============================
        public UserCharacterProxy model
        {
            get
            {
                // Reads from the inner icon, so it needs Initialize to have run.
                return _iconView.model;
            }
        }

        /// <summary>
        /// common interface
        /// </summary>
        public CharacterIconView iconInstance
        {
            get
            {
                return _iconView;
            }
        }

        //==============================
        // Method
        //==============================
        public static CharacterIconCell Create(GameObject parent)
        {
            var res = Resources.Load("Scene/UI/CharacterIconCell") as GameObject;
            var instance = res.GetComponent<CharacterIconCell>();
            // Clones the prefab's component under parent instead of changing the loaded resource.
            var view = instance.Clone<CharacterIconCell>(parent);

            view.transform.ResetTo(parent);
            return view;
        }

        public static CharacterIconCell Create(GameObject parent, UserCharacterProxy model)
        {
            var view = Create(parent);
            // Uses a null executor, so _te stays unset for cells made this way.
            view.Initialize(model, null);
            return view;
        }

        /// <summary>
        /// ユーザキャラクターデータを設定して初期化する
        /// </summary>
        public void Initialize(UserCharacterProxy model, TaskExecutor te)
        {
            _te = te;

            if (null == _iconView)
            {
                _iconView = CharacterIconView.Create(_iconAnchor.gameObject);
                // Sends the icon's input on to this cell.
                _iconView.inputTransfer = this;
            }
            _iconView.Initialize(model, null);

            SetFocus(false);
        }

        /// <summary>
        /// デバイス上でタップしたときにフォーカスをいい感じにする
        /// </summary>
        public void SetFocus(bool enable)
        {
            _iconFocus.SetActive(enable);
        }

        public void SetEmbedded(bool embedded)
        {
            // Returns quietly when no embedded sprite is assigned.
            if (null == _embedded || null == _embedded.gameObject)
                return;
            _embedded.gameObject.SetActive(embedded);
        }

        public void SetBadge(bool enable)
        {
            _badge.SetActive(enable);
        }

        public void ShowCharacterDetailView()
        {
            _iconView.ShowCharacterDetailView();
        }

        public void IconColor(Color color)
        {
            _iconView.IconColor(color);
        }
    }
}
