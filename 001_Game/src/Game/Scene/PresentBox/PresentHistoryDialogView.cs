/*
 * Read-only present history dialog. It reuses PresentBoxView to list past presents, giving it row
 * callbacks that do nothing and an empty string. It closes through the close button or back, and
 * both submit an empty DialogResult.
 */
#region

using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Game.Model.Proxy;

#endregion

namespace Game.Scene.PresentBox
{
    public class PresentHistoryDialogView : DialogView
    {
        [UnityEngine.SerializeField]
        private InteractionView _closeButton;
        [UnityEngine.SerializeField]
        private PresentBoxView _presentHistoryView;
    
        private ICachedListHandler<UserPresentProxy> _handler;
        private List<UserPresentProxy> _userPresentProxyList;

        public static PresentHistoryDialogView Create(List<UserPresentProxy> userPresentProxyList)
        {
            string filePath = "Scene/PresentBox/PresentHistoryDialog";
            
            PresentHistoryDialogView original = UnityEngine.Resources.Load<PresentHistoryDialogView>(filePath);
            PresentHistoryDialogView instance = UnityEngine.Object.Instantiate(original);
            instance.Init(userPresentProxyList);
            return instance;
        }
        
        private void Start()
        {
       
        }

        public void Init(List<UserPresentProxy> userPresentProxyList)
        {
            _userPresentProxyList = userPresentProxyList;
            // Both row callbacks are empty, so tapping a history row has no effect.
            _handler = _presentHistoryView.Init(
                new TaskExecutor(),
                _userPresentProxyList,
                cell =>
                {
               
                },
                cell =>
                {
                },
                 string.Empty);
            _closeButton.tappedAction += obj => { Submit(new DialogResult()); };
        }

        public override void OnBack()
        {
            // Back reuses the close button's tap, so both ways of closing submit the same result.
            _closeButton.Tap();
        }
    }
}
