/*
 * Declares debug-menu building blocks: label enable and edit modes, an action interface that gets
 * and updates a label's value, and a handle to a debug GameObject that can be ignored or
 * destroyed.
 */
using UnityEngine;

namespace Engine.Platforms.Unity.Debugger
{
    /*
     * 「有効」or「表示」ラベルboolean変換器
     */
    public enum DispStatus
    {
        Disable,//無効
        Enable,//有効
    }

    public enum LabelMode
    {
        DispOnly,//表示のみ
        Editable,//編集可能
        Title,//見出し
    }

    /*
    * ラベルの裏に持たせアクション値を取得及び、アクション動作
    */
    public interface IActionInternal
    {
        string GetValue(string value);        
        string UpdateValue();
    }


    public interface IDebugObject
    {
        GameObject gameObject{ get; }
        string name { get; }
        bool ignore { get; set; }
        void Destroy();
    }
}
