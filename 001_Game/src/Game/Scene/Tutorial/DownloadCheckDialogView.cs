/*
 * A confirm dialog whose label text is a format template; Initialize fills the download size into
 * it.
 */
using Engine.Platforms.Unity.NGUI.Dialog;
using UnityEngine;

namespace Game.Scene.Tutorial {
    public class DownloadCheckDialogView : CommonConfirmDialogView {
        [SerializeField] private UILabel  _tx;
        
        public DownloadCheckDialogView() {
            
        }
        
        public static DownloadCheckDialogView Create() {
            return Engine.Platforms.Unity.PrefabInstantiate.Create<DownloadCheckDialogView>("Scene/Tutorial/DownloadCheckDialog");
        }

        public void Initialize(string size) {
            // Formatting overwrites the template itself, so a second call formats the already
            // filled text instead of the original template.
            _tx.text = string.Format(_tx.text, size);
        }
    }
}
