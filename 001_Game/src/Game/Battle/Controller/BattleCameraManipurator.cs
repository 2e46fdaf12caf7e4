/*
 * Extends CameraManipulator with battle helpers that write the root position and the camera's
 * local position and rotation directly, and that rotate the root from an Euler vector.
 * ZoomAbsolute sets the camera's local position along forward at once, or tweens it there.
 */
using DG.Tweening;
using Game.Studio;
using UnityEngine;


namespace Game.Battle.Controller
{
    public class BattleCameraManipurator : CameraManipulator
    {
        public BattleCameraManipurator(ICameraResource camera)
            : base(camera)
        {
        }

        public void RootRotate(Vector3 euler, float duration = 0f, Ease ease = Ease.Linear)
        {
            // Passes the Euler components to the base class in y, x, z order.
            ObjectiveRotation(euler.y, euler.x, euler.z, duration, ease);
        }

        public void RootPos(Vector3 pos)
        {
            _rootPos = pos;
        }

        public void CameraPos(Vector3 pos)
        {
            _cameraPos = pos;
        }

        public void CameraRot(Quaternion rot)
        {
            _cameraRot = rot;
        }

        public void ZoomAbsolute(float distant, float duration = 0f, Ease ease = Ease.Linear)
        {
            var src_pos = _cameraPos;
            var target_pos = Vector3.forward * distant;
            if (duration <= 0f)
            {
                _cameraPos = target_pos;
                return;
            }

            // The start position is captured when the call is made, and the tween runs 0 to 1 and
            // lerps from it. The tween is registered through AddTween in the base class.
            var tween = DOTween.To((pNewValue) =>
            {
                _cameraPos = Vector3.Lerp(src_pos, target_pos, pNewValue);
            }, 0f, 1f, duration).SetEase(ease);
            AddTween(tween);
        }
    }
}
