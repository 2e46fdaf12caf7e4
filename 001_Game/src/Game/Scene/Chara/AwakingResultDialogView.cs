/*
 * Dialog shown when an awakening completes. Create instantiates it from a fixed prefab path with
 * no parent, and Show receives the character's state from before the awakening along with the
 * board that was opened.
 */
using UnityEngine;

namespace Game.Scene.Chara
{
    /// <summary>
    /// 限界突破が完了したときのダイアログ
    /// </summary>
    public class AwakingResultDialogView : Engine.Platforms.Unity.NGUI.Dialog.CommonNotifyDialogView
    {
        //==============================
        // Inspector
        //==============================
        [SerializeField]
        UILabel _result;
        [SerializeField]
        UILabel _valueName;

        [SerializeField]
        UILabel _beforeValue;

        [SerializeField]
        UISprite _triangle;
        [SerializeField]
        UILabel _afterValue;

        [SerializeField]
        UILabel _description;

        //==============================
        // Method
        //==============================

        public static AwakingResultDialogView Create()
        {
            var prefab_path = "Scene/Character/AwakingResultDialog";
            // Passing null leaves the new instance without a parent transform.
            return Engine.Platforms.Unity.PrefabInstantiate.Create<AwakingResultDialogView>(prefab_path, null);
        }

        public void Show(Game.Model.Proxy.UserCharacterProxy before, Master.Entity.AwakingBoard board)
        {
        }
    }
}
