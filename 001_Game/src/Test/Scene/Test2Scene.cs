/*
 * Scene object with a return button that goes to the root path "/". On arrival it adds two debug
 * groups of text boxes bound to an int, float, string, double and bool field. Each edit writes the
 * new value back to its field and logs it. OnLeave clears both groups, and it uses the debug
 * instance that OnArrive fetched.
 */
using System;
using System.Collections;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Debugger;
using Engine.Platforms.Unity.NGUI;
using SceneTree;
using UnityEngine;

namespace Test.Scene
{
    /// <summary>
    /// テスト用  リーダー/ 作成者の名前を記載する
    /// チケットのIDも記載しておく
    /// </summary>
    public class Test2Scene : SceneObject
    {
        /// <summary>
        /// Assigned in the inspector and used by OnLoad to add the return handler.
        /// </summary>
        [SerializeField] private InteractionView _buttonReturn;
        
        DebugInstance debug;

        bool _enable = false;
        int _hp = 10;
        float _rate = 0.01f;
        string _word = "word1";
        double _total = 1d;

        void Start()
        {
        }

        void Update()
        {
        }

        public override IEnumerator OnPrepare(SceneRequest scene_request)
        {
            return base.OnPrepare(scene_request);
        }

        public override IEnumerator OnLoad(SceneRequest scene_request)
        {
            _buttonReturn.tappedAction += obj =>
            {
                SingletonBehaviour<SceneProcessor>.instance.Goto("/");

            };
            return base.OnLoad(scene_request);
        }

        public override IEnumerator OnArrive(SceneRequest scene_request)
        {
            // debug is fetched only here, so OnLeave depends on OnArrive having run first.
            debug = SingletonBehaviour<DebugInstance>.instance;
            debug.StartGroup("battle_node1");
            // TextBox's type argument comes from the field passed in (int, float, double, bool),
            // so each callback receives a value of that type. The string box gives it explicitly.
            debug.TextBox("hp",_hp, value => {_hp = value; Debug.Log("update value hp->" + _hp); });
            debug.TextBox("rate",_rate, value => { _rate = value; Debug.Log("update value rate->" + _rate); });
            debug.TextBox<string>("text",_word, value => { _word = value; Debug.Log("update value word->" + _word); });
            debug.TextBox("total",_total, value => { _total = value; Debug.Log("update value total->" + _total); });
            debug.EndGroup();
            debug.StartGroup("battle_node2");
            debug.TextBox("enable",_enable, value => { _enable = value; Debug.Log("update value enable->" + _enable); });
            debug.EndGroup();
            return base.OnArrive(scene_request);
        }

        public override IEnumerator OnLeave(SceneRequest scene_request)
        {
            // Removes both groups that OnArrive created.
            debug.Clear("battle_node1");
            debug.Clear("battle_node2");
            return base.OnLeave(scene_request);
        }

        public override IEnumerator OnUnload(SceneRequest scene_request)
        {
            return base.OnUnload(scene_request);
        }

        public override IEnumerator OnAbort(Exception e)
        {
            return base.OnAbort(e);
        }
    }
}
