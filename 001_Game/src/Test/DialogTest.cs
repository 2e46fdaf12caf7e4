/*
 * IMGUI buttons that exercise DialogStack. "yesno" pushes a confirm dialog; "no" pops it, while
 * "yes" pushes a notify over it whose OK pops one dialog. "ok" pushes a notify whose OK wipes the
 * whole stack, and "pop2" pops two dialogs at once.
 */
using Game;
using Game.Scene;
using Game.MasterLegacy;
using Engine.Platforms.Unity.NGUI;
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Platforms.Unity;
using Engine.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using Game.Network;
using Network.Api;
using Network;

namespace Test
{
    public class DialogTest : MonoBehaviour 
	{
        private DialogView _view;

   
        private void OnGUI()
        {
           
                if (GUI.Button(new Rect(10, 10, 100, 100), "yesno"))
                {
                    SingletonBehaviour<DialogStack>.instance.PushGenericConfirm("タイトル", "本文", "はい", "だめ", result =>
                    {
                        if (result.isYes)
                        {
                            // The yes branch pops nothing, so the notify opens on top of the
                            // confirm; popping one dialog on OK leaves the confirm showing.
                            SingletonBehaviour<DialogStack>.instance.PushGenericNotify("タイトル", "本文", "OK", result2 =>
                            {
                                SingletonBehaviour<DialogStack>.instance.Pop(1);
                            });
                        }
                        else
                        {
                            SingletonBehaviour<DialogStack>.instance.Pop(1);
                        }
                    });
                }

                if (GUI.Button(new Rect(110, 10, 100, 100), "ok"))
                {
                    SingletonBehaviour<DialogStack>.instance.PushGenericNotify("タイトル", "本文", "OK", result2 =>
                    {
                        // Wipe clears every stacked dialog, not only this notify.
                        SingletonBehaviour<DialogStack>.instance.Wipe();
                    });
                }

                if (GUI.Button(new Rect(10, 110, 100,100), "pop2"))
                {
                      SingletonBehaviour<DialogStack>.instance.Pop(2);
                }
        }

        void Start()
        {
        }

        void Update()
        {
        }
    }
}
