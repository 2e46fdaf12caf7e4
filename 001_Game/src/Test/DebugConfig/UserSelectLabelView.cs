/*
 * A user-list cell that shows a User as "user_id : user_name" in its label and keeps that User so
 * tap handlers can read it back through user.
 */
using Network;
using Network.Api;
using Engine.Platforms.Unity.NGUI;
using UnityEngine;

namespace Test.DebugConfig
{
    /// <summary>
    /// ユーザー一覧のセルView
    /// </summary>
    public class UserSelectLabelView : InteractionView
    {
        [SerializeField]
        private UILabel _label;

        private User _user;
        public User user { get { return _user; } }

        private void Start()
        {
        }

        //破棄されたとき呼ばれる-----------------------------------
        private void OnDestroy()
        {

        }

        /// <summary>
        /// データから見た目を更新する
        /// </summary>
        /// <param name="user"></param>
        public void UpdateData(User user)
        {
            _user = user;
            // The leading empty string makes the whole expression string concatenation.
            _label.text = "" + user.user_id + " : " + user.user_name;
        }
        

    }
}
