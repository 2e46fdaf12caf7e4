// The game's own dialog stack: the generic notify and confirm dialogs.
using System;

namespace Engine.Platforms.Unity.NGUI.Dialog
{
    public partial class DialogStack
    {
        /// <summary>
        /// Loads the notify dialog from Resources "Scene/UICommon/NotifyDialog" (an ErrorDialogView
        /// with a single button).
        /// </summary>
        public void PushGenericNotify(string title, string message, Action<DialogResult> close)
        {
            PushGenericNotify(title, message, "OK", close);
        }

        public void PushGenericNotify(string title, string message, string ok_text, Action<DialogResult> close)
        {
            var view = PrefabInstantiate.Create<ErrorDialogView>("Scene/UICommon/NotifyDialog");
            view.Init(title, message, ok_text);
            PushInstance(view, close);
        }

        public void PushGenericConfirm(string title, string body, Action<ConfirmDialogResult> on_result)
        {
            PushGenericConfirm(title, body, "OK", "キャンセル", on_result);
        }

        /// <summary>
        /// Loads the confirm dialog from Resources "Scene/UICommon/ConfirmDialog".
        /// </summary>
        public void PushGenericConfirm(string title, string body, string yes_text, string no_text, Action<ConfirmDialogResult> on_result)
        {
            var view = PrefabInstantiate.Create<ConfirmDialogView>("Scene/UICommon/ConfirmDialog");
            view.Init(title, body, yes_text, no_text);
            PushInstance(view, result => on_result(result as ConfirmDialogResult));
        }
    }
}
