/*
 * Lets the user type a code and a password, and allows submitting only when both are valid. Every
 * change, submit or focus loss in either input re-checks both fields with the same rule. The
 * edited field's value is stored when it passes, and the submit button turns on only when both
 * pass. The stored values go out in the dialog result.
 */
using Engine.Common;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Game.Scene.Support
{
    public class DataTranslateInputDialogView : CommonConfirmDialogView
    {
        private string _code;
        private string _password;

        [SerializeField]
        private UILabel _codeInputLabel = null;
        [SerializeField]
        private UIInput _codeInput = null;
        [SerializeField]
        private UILabel _codePlaceholder = null;

        [SerializeField]
        private UILabel _passwordInputLabel = null;
        [SerializeField]
        private UIInput _passwordInput = null;
        [SerializeField]
        private UILabel _passwordPlaceholder = null;

        /// <summary>
        /// The result always reports Yes, with the last code and password that passed validation.
        /// </summary>
        protected override ConfirmDialogResult submitResult { get { return new DataTranslateInputDialogResult(true, _code, _password); } }

        protected override void Awake()
        {
            base.Awake();

            _codeInput.submitOnUnselect = true;
            _codeInput.onChange.Add(new EventDelegate(OnInputSubmit)); 
            _codeInput.onSubmit.Add(new EventDelegate(OnInputSubmit));

            _passwordInput.submitOnUnselect = true;
            _passwordInput.onChange.Add(new EventDelegate(OnVerifyInputSubmit));
            _passwordInput.onSubmit.Add(new EventDelegate(OnVerifyInputSubmit));

            // 未入力状態からスタートする
            submitEnable = false;
        }

        /// <summary>
        /// The code is validated first and stored only if valid, then the password field is checked
        /// as well. This keeps submit off until both pass. OnVerifyInputSubmit does the same with
        /// the two fields swapped.
        /// </summary>
        private void OnInputSubmit()
        {
            _passwordInput.RemoveFocus();
            _codePlaceholder.text = string.Empty;

            if (!OnNameValidate(_codeInput.value))
            {
                submitEnable = false;
                return;
            }

            _code = _codeInput.value;

            if (!OnNameValidate(_passwordInput.value))
            {
                submitEnable = false;
                return;
            }

            submitEnable = true;
        }

        private void OnVerifyInputSubmit()
        {
            _codeInput.RemoveFocus();
            _passwordPlaceholder.text = string.Empty;

            if (!OnNameValidate(_passwordInput.value))
            {
                submitEnable = false;
                return;
            }
            _password = _passwordInput.value;

            if (!OnNameValidate(_codeInput.value))
            {
                submitEnable = false;
                return;
            }

            submitEnable = true;
        }

        /// <summary>
        /// Accepts 8 to 16 characters, each a letter, digit, underscore or hyphen.
        /// </summary>
        private bool OnNameValidate(string val)
        {
            if (string.IsNullOrEmpty(val))
            {
                // 未入力はNG
                return false;
            }

            // 文字数制限
            if (val.Length < 8 || 16 < val.Length)
            {
                return false;
            }
            // 使用できない文字を含んでいるか
            var regex = new Regex(@"^[a-zA-Z0-9_-]+$");
            // For example, abcd_123 (8 characters) passes, abc-12 fails the length check, and
            // abcd!1234 fails this pattern.
            if(!regex.IsMatch(val))
            {
                return false;
            }

            // 以上を満たしていればOK
            return true;
        }
    }
}
