/*
 * A singleton that draws a zooming full-screen quad for the battle fade. StartAnimation resets the
 * internal clock and starts the shared ImageEffectCrossFade with OnRenderImageBattleFade as its
 * draw callback, and Pause and Resume forward to that cross-fade. Each callback advances the
 * clock, derives a UV scale from it and draws the material into OffScreenHolder's current target.
 * The quad covers the orthographic 0 to 1 viewport.
 */
using UnityEngine;
using Engine.Common;
using Game.Studio;

namespace Game.Battle.Effect
{
    public class BattleImageEffectFade : Engine.Common.Singleton<BattleImageEffectFade>
    {
        private BattleImageEffectFade()
        {
        }

        /// <summary>
        /// Quad corners in the order top-left, top-right, bottom-right, bottom-left. uvs uses the
        /// same order, so the shared index pairs each corner with its UV.
        /// </summary>
        protected UnityEngine.Vector3[] poins = new UnityEngine.Vector3[4]
        {
            new UnityEngine.Vector3(0f,1f,0f),
            new UnityEngine.Vector3(1f,1f,0f),
            new UnityEngine.Vector3(1f,0f,0f),
            new UnityEngine.Vector3(0f,0f,0f)
        };
        protected UnityEngine.Vector3[] uvs = new UnityEngine.Vector3[4]
        {
            new UnityEngine.Vector3(0f,1f,0f),
            new UnityEngine.Vector3(1f,1f,0f),
            new UnityEngine.Vector3(1f,0f,0f),
            new UnityEngine.Vector3(0f,0f,0f)
        };


        float time = 0;
        UnityEngine.Matrix4x4 uvMat = UnityEngine.Matrix4x4.identity;

        protected void OnRenderImageBattleFade(UnityEngine.Camera camera, UnityEngine.Material mat)
        {
            // The clock rises by 15 times fixedDeltaTime per call until it reaches pi/2, then by
            // 0.3 times and is clamped at pi. Because it steps by fixedDeltaTime per call, its
            // speed follows how often the callback runs.
            if (time < Mathf.PI / 2)
            {
                time += Time.fixedDeltaTime * 15;
            }
            else
            {
                time = Mathf.Clamp(time + Time.fixedDeltaTime * 0.3f, 0, Mathf.PI);
            }
            // sin is 1 at time 0, 0 at pi/2 and 1 again at pi, so the UV scale 0.6+0.4*sin goes
            // from 1.0 down to 0.6 quickly and slowly back to 1.0.
            var sin = 1 - Mathf.Sin(time);
            var roleRotate = Quaternion.Euler(0, 0, 0);
            // Translating by -0.5, scaling and translating back scales the UVs about the texture
            // centre. At scale 0.6, corner (0,1) maps to (0.2,0.8), so the quad shows the middle
            // 60% of the texture enlarged.
            this.uvMat = UnityEngine.Matrix4x4.TRS(new Vector3(0.5f, 0.5f, 0), roleRotate, Vector3.one * (0.6f + sin * 0.4f)) * UnityEngine.Matrix4x4.TRS(new Vector3(-0.5f, -0.5f, 0), Quaternion.identity, Vector3.one);
            UnityEngine.Graphics.SetRenderTarget(Engine.Common.Singleton<OffScreenHolder>.instance.current);
            mat.SetPass(0);
            // PushMatrix and PopMatrix keep the GL matrix state of other rendering unchanged.
            UnityEngine.GL.PushMatrix();
            UnityEngine.GL.LoadOrtho();
            UnityEngine.GL.Begin(UnityEngine.GL.QUADS);
            UnityEngine.GL.Color(UnityEngine.Color.white);
            int index = 0;
            foreach (UnityEngine.Vector3 i in poins)
            {
                UnityEngine.Vector3 uv = uvMat.MultiplyPoint3x4(uvs[index]);
                UnityEngine.GL.TexCoord2(uv.x, uv.y);
                UnityEngine.GL.Vertex3(i.x, i.y, 0);
                index++;
            }
            UnityEngine.GL.End();
            UnityEngine.GL.PopMatrix();
        }

        public void StartAnimation(float duration)
        {
            time = 0;
            Singleton<ImageEffectCrossFade>.instance.isCrossFade = true;
            Singleton<ImageEffectCrossFade>.instance.StartAnimation(1, 0, duration, OnRenderImageBattleFade);
        }
        public void Pause()
        {
            Singleton<ImageEffectCrossFade>.instance.Pause();
        }
        public void Resume()
        {
            Singleton<ImageEffectCrossFade>.instance.Resume();
        }
    }
}
