/*
 * Activates each object in the serialized list on start. It also draws a 150x150 button at the
 * top-left corner, and each press starts a coroutine that fades in, runs Syokika with true, and
 * goes to "/Home".
 */
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity;
using Game;
using Game.Scene;
using UnityEngine;

namespace Test
{
    public class LoginBonusTest : MonoBehaviour
    {
        public bool isDummy;

        [SerializeField] private List<GameObject> _testGameObjets;
        IEnumerator Start()
        {
            // The list comes from the inspector, and every listed object is switched on at once.
            foreach (var gameObject in _testGameObjets)
            {
                gameObject.SetActive(true);
            }
            yield break;
        }

        private void DumpMaster()
        {
        }

        private IEnumerator Login()
        {
            yield return SingletonBehaviour<ScreenFade>.instance.StartFade(isFadeIn:true,Game.Constants.viewTransitDuration);
            yield return Singleton<SyokikaManager>.instance.Syokika(true);
            DumpMaster();
            SingletonBehaviour<SceneTree.SceneProcessor>.instance.Goto("/Home");
        }

        void OnGUI()
        {
            if (GUI.Button(new Rect(0, 0, 150, 150), "redirect"))
            {
                // Every click starts a new Login coroutine, so pressing again before it finishes
                // runs a second one alongside the first.
                StartCoroutine(Login());
            }
        }
    }
}
