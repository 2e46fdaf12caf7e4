/*
 * Steps a Lua coroutine from a GUI button. Start creates an NLua state, loads the CLR package and
 * exposes the static print method as Lua's print. It compiles a chunk that prints and yields 'a',
 * 'b', 'c' and 'd' in turn, and wraps it with LuaCoroutineFactory. Each "step next" press
 * increments s_step and resumes the coroutine with it, logging the yielded value. When MoveNext
 * returns false, s_finished blocks further resumes. All of this state is static, so every instance
 * of the component shares it.
 */
using System.Collections;
using Engine.Common;

using UnityEngine;


using NLua;
using System.Collections.Generic;



namespace Test
{
    public class LuaCoroutineTest : MonoBehaviour
    {
        #region members

        private static NLua.Lua s_lua;
        private static NLua.LuaCoroutine s_co;

        private static LuaCoroutineFactory s_cf;
        #endregion members

        // コルーチンが終了したかどうか
        private static bool s_finished;

        // 実行ステップ
        private static int s_step;

        void Start()
        {
            s_lua = new Lua();
            s_lua.LoadCLRPackage();
            // Luaから print('a') のように呼び出せる
            s_lua.RegisterFunction("print", typeof(LuaCoroutineTest).GetMethod("print"));

            // ファクトリクラス生成
            s_cf = new LuaCoroutineFactory(s_lua);

            // Luaスクリプト
            var fc = s_lua.LoadString(@"
                local i
                print('before yield')
                i = coroutine.yield('a')
                print('step', i)
                i = coroutine.yield('b')
                print('step', i)
                i = coroutine.yield('c')
                print('step', i)
                i = coroutine.yield('d')
                print('step', i)
                print ('finished')
            ", "main");

            s_co = s_cf.Create(fc);
        }
        void OnGUI()
        {
            if (GUI.Button(new Rect(10, 10, 100, 30), "step next"))
            {
                if (false == s_finished)
                {
                    // Under standard Lua resume rules, the first press starts the chunk and gets
                    // 'a', while the second press's value 2 becomes i, printing "step 2" and
                    // yielding 'b'.
                    ++s_step;
                    //     コルーチンの引数にstepを渡して進めている
                    object retValue;
                    if (false == s_co.MoveNext(out retValue, s_step))
                    {
                        s_finished = true;
                    }
                    else
                    {
                        // コルーチンの返り値を取得できる
                        Debug.Log("lua coroutine yields. ret = " + retValue);
                    }
                }
            }
        }
        // 指定秒数待つ
        System.Collections.IEnumerable waitTask(float wait)
        {
            Debug.Log("waitTask start->" + wait.ToString("F"));

            // 現時点での待ち時間を初期化
            float time = Time.deltaTime;

            // 設定された待ち時間が現時点での待ち時間を超えるまで待つ
            while (wait > time)
            {
                // 毎フレームここで値を返し
                // yieldに戻ってきたら再処理
                yield return null;
                // time starts at one frame's delta: with wait 0.1 and 0.04 per frame it goes 0.04,
                // 0.08, 0.12, so the loop yields twice.
                time += Time.deltaTime;
            }
        }

        public static void print(params object[] args)
        {
            
            string s = string.Empty;
            
            // A null array logs an empty line; a null element is written as "null". Each element
            // is followed by a tab, so print('step', 2) logs "step\t2\t".
            if (args != null)
            {
                // 得られた要素の個数を使って計算
                for (int i = 0; i < args.Length; i++)
                {
                  if (args[i] != null)
                  {
                    s = s + args[i].ToString() + "\t";
                  }
                  else
                  {
                    s = s + "null\t";
                  }
                }
            }


                // コンソールに出力
                Debug.Log(s);
                      
        }

    }


}
