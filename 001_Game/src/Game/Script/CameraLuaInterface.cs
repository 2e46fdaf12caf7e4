/*
 * Exposes one CameraManipulator to Lua scripts as lowercase commands. DefineConstant publishes
 * each CameraName value as an integer global whose name ends in "Camera". The commands forward to
 * the manipulator; skip zeroes most durations and ease names become DOTween eases. curve and
 * clip_curve unpack flat float lists into AnimationCurves, using the same count-then-quadruples
 * layout as the actor interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Studio;

namespace Game.Script
{
  public class CameraLuaInterface
  {
    CameraManipulator _cm;
    public bool skip;
    public CameraLuaInterface(CameraManipulator _cm)
    {
      this._cm = _cm;
    }

    public static void DefineConstant(LuaInstance lua_instance)
    {
      var variables = (Enum.GetValues(typeof(CameraName)) as CameraName[]);
      foreach(var variable in variables)
      {
        // An enum member named X with the value 2 becomes the global "XCamera" = 2, so scripts
        // refer to cameras by number.
        lua_instance._vm[variable.ToString() + "Camera"] = (int)variable;
      }
    }

    public CameraManipulator manipurator
    {
      get
      {
        return _cm;
      }
    }

    public void activate()
    {
      // Activation goes through CameraResourceFactory, using the manipulator's name.
      Singleton<CameraResourceFactory>.instance.Activate(_cm.name);
    }

    public void slide(float x, float y, float z, float duration)
    {
      _cm.Slide(new Vector3(x, y, z), skip ? 0.0f : duration, DG.Tweening.Ease.Linear);
    }

    public void slide(float x, float y, float z, float duration, string ease)
    {
      _cm.Slide(new Vector3(x, y, z), skip ? 0.0f : duration, EasingString.Str2Ease(ease));
    }

    public void focus(float cam_x, float cam_y, float cam_z, float target_x, float target_y, float target_z, float cam_spin, float duration)
    {
      // The cam_* values form the focal axis and the target_* values the focal center; Focus takes
      // the center first.
      var camera_focal_axis = new Vector3(cam_x, cam_y, cam_z);
      var camera_focal_center = new Vector3(target_x, target_y, target_z);
      _cm.Focus(camera_focal_center, camera_focal_axis, cam_spin, skip ? 0.0f : duration, DG.Tweening.Ease.Linear);
    }

    public void focus(float cam_x, float cam_y, float cam_z, float target_x, float target_y, float target_z, float cam_spin, float duration, string ease)
    {
      var camera_focal_axis = new Vector3(cam_x, cam_y, cam_z);
      var camera_focal_center = new Vector3(target_x, target_y, target_z);
      _cm.Focus(camera_focal_center, camera_focal_axis, cam_spin, skip ? 0.0f : duration, EasingString.Str2Ease(ease));
    }

    public void fov(float fov, float duration)
    {
      _cm.FOV(fov, skip ? 0.0f : duration, DG.Tweening.Ease.Linear);
    }

    void ParseCurveKeys(ref int itr, float[] args, AnimationCurve anim_curve)
    {
      // The key count is read as an int, then n groups of four floats follow; itr ends at the
      // first element after the block.
      var num_curve = (int)(args[itr]);
      for(int curve_itr = 0; curve_itr < num_curve; curve_itr++)
      {
        var key = new Keyframe();
        key.time = args[++itr];
        key.value = args[++itr];
        key.inTangent = args[++itr];
        key.outTangent = args[++itr];
        anim_curve.AddKey(key);
      }
      ++itr;
    }

    /// <summary>
    /// Static and created on first use, so every instance shares one converter.
    /// </summary>
    static Converter<string, float> parse_float_function;

    public void curve(string too_many_args)
    {
      // Values are parsed with the invariant culture, so "1.5" always means one and a half; a
      // token that is empty or not a number throws.
      var str_array = too_many_args.Split(',');
      var list = new List<string>(str_array);
      if(null == parse_float_function) {
        parse_float_function = s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
      }
      var floats = list.ConvertAll<float>(parse_float_function);
      this.curve(floats.ToArray());
    }

    /// <summary>
    /// Expects eight curve blocks: an ortho parameter, pos x, y, z, then rotation x, y, z, w,
    /// followed by the duration. Each block uses the same count-then-quadruples layout as the actor
    /// curves. The camera takes the local position and rotation; the ortho block is not applied.
    /// </summary>
    public void curve(params float[] args)
    {
      var itr = 0;
      var ortho_param_curve = new AnimationCurve();
      ParseCurveKeys(ref itr, args, ortho_param_curve);
      var local_pos_x_curve = new AnimationCurve();
      ParseCurveKeys(ref itr, args, local_pos_x_curve);
      var local_pos_y_curve = new AnimationCurve();
      ParseCurveKeys(ref itr, args, local_pos_y_curve);
      var local_pos_z_curve = new AnimationCurve();
      ParseCurveKeys(ref itr, args, local_pos_z_curve);
      var rotate_x_curve = new AnimationCurve();
      ParseCurveKeys(ref itr, args, rotate_x_curve);
      var rotate_y_curve = new AnimationCurve();
      ParseCurveKeys(ref itr, args, rotate_y_curve);
      var rotate_z_curve = new AnimationCurve();
      ParseCurveKeys(ref itr, args, rotate_z_curve);
      var rotate_w_curve = new AnimationCurve();
      ParseCurveKeys(ref itr, args, rotate_w_curve);
      // The duration is read only when skip is false, from the position just after the eighth
      // block.
      _cm.Curve(ortho_param_curve, local_pos_x_curve, local_pos_y_curve, local_pos_z_curve, rotate_x_curve, rotate_y_curve, rotate_z_curve, rotate_w_curve, skip ? 0.0f : args[itr]);
    }

    public void asset_motion(string asset_name, int apply_root_motion, float duration, float transit_speed, string bundle_name)
    {
      // Only the asset name, the root-motion flag (true when apply_root_motion is above 0) and the
      // bundle name are forwarded.
      _cm.AssetMotion(asset_name, 0 >= apply_root_motion ? false : true, bundle_name);
    }

    public void shake(float px, float py, float pz, float sx, float sy, float sz, float duration)
    {
      _cm.ContinuousShake(new Vector3(px, py, pz), new Vector3(sx, sy, sz), skip ? 0.0f : duration);
    }

    public void wiggle(float speed, float power, float duration)
    {
      // This duration and the one in clip are passed through even when skip is set.
      _cm.UnSteady(speed, power, duration);
    }

    public void clip(float horz, float vert, float zoom, string ease, float duration)
    {
      _cm.Clip(horz, vert, zoom, duration, EasingString.Str2Ease(ease));
    }

    /// <summary>
    /// Reads three blocks (horizontal, vertical, zoom) and then the duration. For example,
    /// [1,0,0,0,0, 1,0,0,0,0, 1,0,1,0,0, 2] gives three single-key curves, with the duration 2 read
    /// at index 15.
    /// </summary>
    public void clip_curve(params float[] args)
    {
      var itr = 0;
      var horz_c_curve = new AnimationCurve();
      ParseCurveKeys(ref itr, args, horz_c_curve);
      var vert_c_curve = new AnimationCurve();
      ParseCurveKeys(ref itr, args, vert_c_curve);
      var zoom_c_curve = new AnimationCurve();
      ParseCurveKeys(ref itr, args, zoom_c_curve);
      _cm.ClipCurve(horz_c_curve, vert_c_curve, zoom_c_curve, skip ? 0.0f : args[itr]);
    }

    public void reset_clip()
    {
      _cm.ResetClip();
    }
  }
}
