/*
 * Name-change confirm dialog. Create wires the input's change and submit events, fills the input
 * with the current user name, and clears the placeholder. On each event the input is normalized:
 * tabs and half-width spaces become full-width spaces, CR and LF are removed, and Sanitize runs.
 * The result is then validated, and submit is enabled only for a valid name, which is stored in
 * _name and returned in a NameChangeResult. PlayerNameChangeErrorDialogView adds nothing to its
 * base notify dialog.
 */
namespace Game.Scene.Menu {
    using Engine.Common;
    using Engine.Platforms.Unity;
    using Engine.Platforms.Unity.NGUI;
    using Engine.Platforms.Unity.NGUI.Dialog;
    using UnityEngine;

    public class NameChangeResult : ConfirmDialogResult {
        public string name;

        public NameChangeResult(bool isYes,string name) : base(isYes) {
            this.name = name;
        }
    }

    public class PlayerNameChangeDialogView : CommonConfirmDialogView {
        [SerializeField] private UILabel _inputLabel;
        [SerializeField] private UIInput _input;
        [SerializeField] private UILabel _placeholder;

        private string _name;

        public static PlayerNameChangeDialogView Create() {
            var view = PrefabInstantiate.Create<PlayerNameChangeDialogView>("Scene/Menu/PlayerNameChangeDialog");

            // Handlers are attached here on the created instance, so only dialogs built through
            // Create respond to input.
            view._input.submitOnUnselect = true;
            view._input.onChange.Add(new EventDelegate(view.OnInputSubmit));
            view._input.onSubmit.Add(new EventDelegate(view.OnInputSubmit));
            view._inputLabel.text = Singleton<Model.Proxy.UserDataProxy>.instance.user.user_name;
            view._input.value = Singleton<Model.Proxy.UserDataProxy>.instance.user.user_name;
            view._placeholder.text = string.Empty;

            return view;
        }

        protected override ConfirmDialogResult submitResult {
            get {
                // Reports yes with the last valid name. A later invalid edit leaves _name
                // unchanged but disables submit.
                return new NameChangeResult(true,_name);
            }
        }

        private void OnInputSubmit()
        {
            _placeholder.text = string.Empty;
            Debug.Log("before:" + _input.value);
            _input.value = _input.value.Replace("\t", "　");
            _input.value = _input.value.Replace(" ", "　");
            _input.value = _input.value.Replace("\r", string.Empty);
            _input.value = _input.value.Replace("\n", string.Empty);

            _input.value = _input.value.Sanitize();
            Debug.Log("after:" + _input.value);

            if (!OnNameValidate(_input.value))
            {
                submitEnable = false;
                return;
            }

            submitEnable = true;
            _name = _input.value;
        }

        private bool OnNameValidate(string val)
        {
            if (string.IsNullOrEmpty(val))
            {
                return false;
            }

            // Names made only of whitespace are rejected; the full-width spaces inserted above
            // count as whitespace for this check.
            if (string.IsNullOrWhiteSpace(val))
            {
                return false;
            }

            // The length is counted after normalization: 10 characters pass, 11 fail.
            if (10 < val.Length)
            {
                return false;
            }

            return true;
        }
    }

    public class PlayerNameChangeErrorDialogView : CommonNotifyDialogView {

    }
}
