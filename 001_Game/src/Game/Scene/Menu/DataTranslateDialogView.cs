/*
 * Confirm dialog that asks for a password twice and enables submit only when both fields hold the
 * same valid value. Each field revalidates on every change and on submit, including loss of focus.
 * A matching value is stored in _password, which the submit result carries back. Valid means 8 to
 * 16 characters drawn from ASCII letters, digits, underscore and hyphen.
 */
namespace Game.Scene.Menu {
    using Engine.Platforms.Unity;
    using Engine.Platforms.Unity.NGUI;
    using Engine.Platforms.Unity.NGUI.Dialog;
    using System.Text.RegularExpressions;
    using UnityEngine;

    /// <summary>
    /// Adds the password to the confirm result so the caller can read it after a yes.
    /// </summary>
    public class DataTranslateDialogResult : ConfirmDialogResult {
        public string password;

        public DataTranslateDialogResult(bool isYes,string password) : base(isYes) {
            this.password = password;
        }
    }

    public class DataTranslateDialogView : CommonConfirmDialogView {
        [SerializeField] private UILabel _inputLabel;
        [SerializeField] private UIInput _input;
        [SerializeField] private UILabel _placeholder;
        [SerializeField] private UILabel _verifyInputLabel;
        [SerializeField] private UIInput _verifyInput;
        [SerializeField] private UILabel _verifyPlaceholder;

        private string _password;

        public static DataTranslateDialogView Create() {
            var view = PrefabInstantiate.Create<DataTranslateDialogView>("Scene/Menu/DataTranslateDialog");

            return view;
        }

        protected override ConfirmDialogResult submitResult {
            get {
                // Always reports yes, with the last password stored when both fields matched.
                return new DataTranslateDialogResult(true,_password);
            }
        }

        protected override void Awake () {
            base.Awake();
            _input.submitOnUnselect = true;
            _input.onChange.Add(new EventDelegate(OnInputSubmit));
            _input.onSubmit.Add(new EventDelegate(OnInputSubmit));
            _verifyInput.submitOnUnselect = true;
            _verifyInput.onChange.Add(new EventDelegate(OnVerifyInputSubmit));
            _verifyInput.onSubmit.Add(new EventDelegate(OnVerifyInputSubmit));
            // Submit starts disabled; only a handler that sees two equal valid values turns it on.
            submitEnable=false;
        }

        private void OnInputSubmit()
        {
            // Editing one field removes focus from the other field.
            _verifyInput.RemoveFocus();
            _placeholder.text = string.Empty;
            // Only this field is validated. The equality check below covers the other, since equal
            // strings are equally valid.
            if (!OnNameValidate(_input.value))
            {
                submitEnable = false;
                return;
            }

            if (_input.value == _verifyInput.value)
            {
                submitEnable = true;
                _password = _input.value;
            }
            else
            {
                submitEnable = false;
            }
        }

        private void OnVerifyInputSubmit()
        {
            _input.RemoveFocus();
            _verifyPlaceholder.text = string.Empty;
            if (!OnNameValidate(_verifyInput.value))
            {
                submitEnable = false;
                return;
            }

            if (_input.value == _verifyInput.value)
            {
                submitEnable = true;
                _password = _input.value;
            }
            else
            {
                submitEnable = false;
            }
        }

        private bool OnNameValidate(string val)
        {
            if (string.IsNullOrEmpty(val))
            {
                return false;
            }

            // Bounds are inclusive: lengths 8 and 16 pass, 7 and 17 fail.
            if (val.Length < 8 || 16 < val.Length)
            {
                return false;
            }

            // The anchored pattern checks every character. For example, "abc_12-XY" passes, while
            // "abc 1234" fails on the space.
            Regex regex = new Regex("^[a-zA-Z0-9_-]+$");

            if (!regex.IsMatch(val))
            {
                return false;
            }


            return true;
        }
    }

}
