/*
 * Panel showing a title and body text, filled by its owner before being shown.
 */
using Engine.Common;
using Engine.Platforms;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model;
using Game.Scene.UI;
using Master;
using Network;
using Network.Api;
using UnityEngine;
using static UILabel;

namespace Game.Scene.Arena
{
    public class ArenaInfomationView : ContentsView
    {
        [SerializeField]
        private UILabel _title;
        [SerializeField]
        private UILabel _text;

        /// <summary>
        /// Both labels are replaced on every call, with no null checks.
        /// </summary>
        public void Init(string title, string text)
        {
            _title.text = title;
            _text.text = text;
        }
    }
}
