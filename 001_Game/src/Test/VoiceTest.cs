/*
 * Manual test harness for character voice playback. Start installs the voice manifest, waits for
 * the pool to deliver it, registers it, and downloads the voice files for three characters. It
 * then loads a VoicePlayer for each character and logs each load time. OnGUI draws one column of
 * cue buttons per player, and OnDestroy unloads whichever players were created.
 */
using System.Collections;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity.Asset;
using Game.Studio.Voice;

namespace Test
{
    using DateTimeOffset = System.DateTimeOffset;
    using TimeSpan = System.TimeSpan;

    public class VoiceTest :MonoBehaviour
    {
        /// <summary>
        /// Each player stays null until Start creates it, so OnGUI and OnDestroy check for null
        /// before using it.
        /// </summary>
        private VoicePlayer vp1;
        private VoicePlayer vp2;
        private VoicePlayer vp3;

        private IEnumerator Start()
        {
            // Set by the load callback below; the loop after it polls this field to wait, because
            // the asset arrives only through that callback.
            IAsset asset = null;

            var installer = Engine.Platforms.Unity.Asset.AssetInstaller.instance;
            // The paths that Prepare returns are only logged; the Download call that follows does
            // the fetching.
            var liddd     = installer.Prepare(new System.Collections.Generic.List<string>() {"voice_manifest"});
            foreach (var path in liddd)
            {
                Debug.Log("download " + path);
            }
            // The download base URL is the asset bundle path joined with the platform constant.
            yield return Engine.Platforms.Unity.Asset.AssetInstaller.instance.Download(Game.Constants.assetBundlePath + Game.Constants.platform);

            var load_state = AssetPool.instance.Load("voice_manifest", (IAsset iasset) => {
                asset = iasset;
            });
            // Yields one frame per check until the callback has set asset; a load that never calls
            // back leaves Start waiting here.
            while (null == asset) { yield return null; }

            var voice_manifest = asset.asset as VoiceManifest;
            // When the main object is not a VoiceManifest, the key and type of every object in the
            // container are logged to show what did load; Set below still receives the null.
            if (null == voice_manifest)
            {
                Debug.LogError("null voice_manifest");
                foreach(var k in asset.assets.Keys)
                {
                    Debug.LogError(k + " , " + asset.assets[k].GetType());
                }
            }
            VoiceManifestHolder.Set(voice_manifest);

            
            // Each character needs both its .acb and .awb files, so three characters give six
            // downloads.
            var list = new System.Collections.Generic.List<string>() {"v_c018_00.acb","v_c018_00.awb","v_c025_00.acb","v_c025_00.awb","v_c040_00.acb","v_c040_00.awb"};
            yield return Game.Scene.DownloadView.Download(list);

            // Players are created only after the downloads finish, and each Load is awaited in
            // turn so that its time is measured on its own.
            vp1 = new VoicePlayer("c018_00e");
            vp2 = new VoicePlayer("c025_00e");
            vp3 = new VoicePlayer("c040_00e");
            // Ticks are 100-nanosecond units that TimeSpan converts, so a difference of 5,000,000
            // ticks logs as 500ms.
            var start = System.DateTime.Now.Ticks;
            
            yield return vp1.Load();
            Debug.Log("load c018 : " + new TimeSpan(System.DateTime.Now.Ticks - start).TotalMilliseconds + "ms");
            
            start = System.DateTime.Now.Ticks;
            yield return vp2.Load();
            Debug.Log("load c025 : " + new TimeSpan(System.DateTime.Now.Ticks - start).TotalMilliseconds + "ms");
            
            start = System.DateTime.Now.Ticks;
            yield return vp3.Load();
            Debug.Log("load c040 : " + new TimeSpan(System.DateTime.Now.Ticks - start).TotalMilliseconds + "ms");
        }

        private void OnDestroy()
        {
            // Only the players that Start got far enough to create are unloaded.
            if (null != vp1){vp1.Unload();}            
            if (null != vp2){vp2.Unload();}            
            if (null != vp3){vp3.Unload();}            
        }

        private void OnGUI()
        {
            // The players are laid out side by side, one vertical column each.
            GUILayout.BeginHorizontal();
            if(null!=vp1){GUILayout.BeginVertical();DrawVoiceButtons(vp1);GUILayout.EndVertical();}
            if(null!=vp1){GUILayout.BeginVertical();DrawVoiceButtons(vp2);GUILayout.EndVertical();}
            if(null!=vp3){GUILayout.BeginVertical();DrawVoiceButtons(vp3);GUILayout.EndVertical();}
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Each button fires its cue on the frame it is clicked. The labels match the method names
        /// except OnDamageHigh, which calls OnDamageCritical.
        /// </summary>
        private void DrawVoiceButtons(VoicePlayer vp)
        {
            if (GUILayout.Button("OnBattleStart")) { vp.OnBattleStart(); }
            if (GUILayout.Button("OnActionStart")) { vp.OnActionStart(); }
            if (GUILayout.Button("OnActionStartHighHp")) { vp.OnActionStartHighHp(); }
            if (GUILayout.Button("OnActionStartLowHp")) { vp.OnActionStartLowHp(); }
            if (GUILayout.Button("OnActiveSkill1")) { vp.OnActiveSkill1(); }
            if (GUILayout.Button("OnActiveSkill2")) { vp.OnActiveSkill2(); }
            if (GUILayout.Button("OnActiveSkill1Name")) { vp.OnActiveSkill1Name(); }
            if (GUILayout.Button("OnActiveSkill2Name")) { vp.OnActiveSkill2Name(); }
            if (GUILayout.Button("OnAttack")) { vp.OnAttack(); }
            if (GUILayout.Button("OnAttackFinish")) { vp.OnAttackFinish(); }
            if (GUILayout.Button("OnCounterAttack")) { vp.OnCounterAttack(); }
            if (GUILayout.Button("OnBlock")) { vp.OnBlock(); }
            if (GUILayout.Button("OnAvoid")) { vp.OnAvoid(); }
            if (GUILayout.Button("OnDamage")) { vp.OnDamage(); }
            if (GUILayout.Button("OnDamageHigh")) { vp.OnDamageCritical(); }
            if (GUILayout.Button("OnDied")) { vp.OnDied(); }
            if (GUILayout.Button("OnLose")) { vp.OnLose(); }
            if (GUILayout.Button("OnWin")) { vp.OnWin(); }

            // These cues take an argument, and null is passed for it here.
            if (GUILayout.Button("OnQuestStart")) { vp.OnQuestStart(null); }
            if (GUILayout.Button("OnEnhanceLevelUp")) { vp.OnEnhanceLevelUp(null); }
            if (GUILayout.Button("OnEvolve")) { vp.OnEvolve(null); }
            if (GUILayout.Button("OnAwake")) { vp.OnAwake(null); }
            if (GUILayout.Button("OnAppeal")) { vp.OnAppeal(null); }
            if (GUILayout.Button("OnGacha")) { vp.OnGacha(); }
            if (GUILayout.Button("OnHomeTap")) { vp.OnHomeTap(); }
            if (GUILayout.Button("OnTitleCall")) { vp.OnTitleCall(); }
            if (GUILayout.Button("OnTitleScene")) { vp.OnTitleScene(); }
        }
    }
}
