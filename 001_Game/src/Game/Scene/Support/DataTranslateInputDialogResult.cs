/*
 * Carries the yes flag of a confirm result together with the code and password strings taken from
 * the input dialog.
 */
using UnityEngine;
using Engine.Platforms.Unity.NGUI.Dialog;

namespace Game.Scene.Support
{
    public class DataTranslateInputDialogResult : ConfirmDialogResult
    {
        public string code;
        public string passwod;

        public DataTranslateInputDialogResult(bool isYes, string code, string passwod) : base(isYes)
        {
            this.code = code;
            this.passwod = passwod;
        }
    }
}
