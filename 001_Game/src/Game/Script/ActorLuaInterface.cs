/*
 * Exposes one Actor to Lua scripts as lowercase commands, and each command forwards to the Actor.
 * Integer flags become true only when they are positive. Ease names are turned into DOTween eases
 * by EasingString. When skip is set, most timed commands pass a duration of 0 so they finish at
 * once. DefineConstant publishes every ActorMotion name as a Lua global. The curve commands unpack
 * one flat float list into AnimationCurves.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Game.Studio;

namespace Game.Script
{
  public class ActorLuaInterface
  {
    Actor _actor;
    /// <summary>
    /// When true, most timed commands pass a duration of 0. head and color_tween ignore it.
    /// </summary>
    public bool skip;

    public ActorLuaInterface(Actor _actor)
    {
      this._actor = _actor;
    }

    public static void DefineConstant(LuaInstance lua_instance)
    {
      var motions = (Enum.GetValues(typeof(ActorMotion)) as ActorMotion[]);
      foreach(var motion in motions)
      {
        // Each global holds its own name as a string, so a script can write the bare motion name
        // and pass that string.
        lua_instance._vm[motion.ToString()] = motion.ToString();
      }
    }

    public Actor actor
    {
      get
      {
        return _actor;
      }
    }

    public void move(float x, float y, float z, int rot, float duration)
    {
      // Any rot above 0 passes true for the flag; 0 or a negative value passes false.
      _actor.Move(x, y, z, (skip ? 0.0f : duration), 0 < rot, DG.Tweening.Ease.Linear);
    }

    public void move(float x, float y, float z, int rot, float duration, string ease)
    {
      _actor.Move(x, y, z, (skip ? 0.0f : duration), 0 < rot, EasingString.Str2Ease(ease));
    }

    public void pos(float x, float y, float z, int rot, float duration)
    {
      _actor.Position(x, y, z, (skip ? 0.0f : duration), 0 < rot, DG.Tweening.Ease.Linear);
    }

    public void pos(float x, float y, float z, int rot, float duration, string ease)
    {
      _actor.Position(x, y, z, (skip ? 0.0f : duration), 0 < rot, EasingString.Str2Ease(ease));
    }

    public void rot(float angle, float elev, float duration)
    {
      // This short form passes a twist of 0 and false for nearest.
      _actor.Rotate(angle, elev, 0, skip ? 0.0f : duration, false, DG.Tweening.Ease.Linear);
    }

    public void rot(float angle, float elev, float duration, int nearest, string ease)
    {
      _actor.Rotate(angle, elev, 0, skip ? 0.0f : duration, 0 != nearest, EasingString.Str2Ease(ease));
    }

    public void rot(float angle, float elev, float twist, float duration, int nearest, string ease)
    {
      _actor.Rotate(angle, elev, twist, skip ? 0.0f : duration, 0 != nearest, EasingString.Str2Ease(ease));
    }

    /// <summary>
    /// Block layout: args[itr] holds the key count n, followed by n groups of time, value,
    /// inTangent and outTangent. itr ends just past the block. For example, [2, 0,0,0,0, 1,5,0,0,
    /// …] reads two keys and leaves itr at 9.
    /// </summary>
    void ParseCurveKeys(ref int itr, float[] args, AnimationCurve anim_curve)
    {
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

    /// <summary>
    /// Parses a comma-separated string with float.Parse, which uses the invariant culture; any token
    /// that does not parse throws.
    /// </summary>
    public void curve(string too_many_args)
    {
      var str_array = too_many_args.Split(',');
      var list = new List<string>(str_array);
      if(null == parse_float_function) {
        parse_float_function = s => float.Parse(s, CultureInfo.InvariantCulture);
      }
      var floats = list.ConvertAll<float>(parse_float_function);
      this.curve(floats.ToArray());
    }

    /// <summary>
    /// Expects seven curve blocks in order (pos x, y, z, then rotation x, y, z, w) followed by the
    /// duration as the last value read. The entity curve moves the position only; the rotation
    /// blocks are read past and not applied.
    /// </summary>
    public void curve(params float[] args)
    {
      var itr = 0;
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
      // The duration is read only when skip is false. The array must hold all seven blocks plus
      // one more value, or the index runs out of range.
      _actor.Curve(local_pos_x_curve, local_pos_y_curve, local_pos_z_curve, skip ? 0.0f : args[itr]);
    }

    public void show()
    {
      _actor.Show();
    }

    public void hide()
    {
      _actor.Hide();
    }

    /// <summary>
    /// serif only writes the text to the log as a warning.
    /// </summary>
    public void serif(string text)
    {
      Debug.LogWarning(text);
    }

    public void motion(string motion, float duration, int speed)
    {
      // A motion name not in the actor's clip dictionary is ignored without any error.
      if(!_actor.clipDict.ContainsKey(motion))
      {
        return;
      }
      AnimationClip clip = _actor.clipDict[motion];
      _actor.AssetMotion(clip, true, 0.0f, skip ? 0.0f : duration, null, speed);
    }

    public void asset_motion(string asset_name, int apply_root_motion, float duration, int speed, string bundle_name)
    {
      // The clip comes from the named asset bundle in the pool; a missing asset name is ignored.
      var asset = Singleton<AssetPool>.instance.Fetch(bundle_name);
      if(!asset.assets.ContainsKey(asset_name))
      {
        return;
      }
      var clip = asset.assets[asset_name] as AnimationClip;
      // Root motion is applied only when apply_root_motion is positive.
      _actor.AssetMotion(clip, 0 >= apply_root_motion ? false : true, 0.0f, skip ? 0.0f : duration, null, speed);
    }

    public void head(float horz, float vert, float duration, string ease)
    {
      // Both values are clamped to [-1, 1], so 1.5 becomes 1. The duration here is not zeroed by
      // skip.
      _actor.NeckHorizontal(Mathf.Clamp(horz, -1, 1), duration, EasingString.Str2Ease(ease));
      _actor.NeckVertical(Mathf.Clamp(vert, -1, 1), duration, EasingString.Str2Ease(ease));
    }

    public void shadow(int show, float height)
    {
      _actor.Shadow(0 < show, height);
    }

    public void weapon(int show)
    {
      _actor.Weapon(0 < show);
    }

    public void face(string face, float duration)
    {
      _actor.Face(face, 0.0f, skip ? 0.0f : duration);
    }

    public void scale(float x, float y, float z, string ease, float duration)
    {
      _actor.Scale(x, y, z, EasingString.Str2Ease(ease), (skip ? 0.0f : duration));
    }

    public void color(float r, float g, float b, float a, float duration)
    {
      _actor.SetColor(new UnityEngine.Color(r, g, b, a), skip ? 0.0f : duration);
    }

    public void color_tween(float fr, float fg, float fb, float fa, float tr, float tg, float tb, float ta, float interval, int method, float duration)
    {
      // Only the two colours, the interval and the method flag (true when method is above 0) are
      // forwarded; skip has no effect.
      _actor.SetColorTween(new UnityEngine.Color(fr, fg, fb, fa), new UnityEngine.Color(tr, tg, tb, ta), interval, 0 < method);
    }

    public void color_tween_end()
    {
      _actor.SetColorTweenEnd();
    }
  }
}
