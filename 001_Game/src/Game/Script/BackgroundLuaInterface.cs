/*
 * Exposes one Background to Lua scripts as lowercase commands, using the same conventions as the
 * other script interfaces. skip forces timed commands to a duration of 0, and integer flags become
 * true only when they are above 0.
 */
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;
using Game.Studio;

namespace Game.Script
{
  public class BackgroundLuaInterface
  {
    Background _bg;
    public bool skip;

    public BackgroundLuaInterface(Background _bg)
    {
      this._bg = _bg;
    }

    public Background bg
    {
      get
      {
        return _bg;
      }
    }

    public void show()
    {
      _bg.Show();
    }

    public void hide()
    {
      _bg.Hide();
    }

    public void motion(string gameobject_name, string state_name, float duration)
    {
      // Starts the named state on the named child object, at start value 0.
      _bg.Motion(gameobject_name, state_name, 0.0f, skip ? 0.0f : duration);
    }

    public void motion(string gameobject_name, string state_name, float duration, int apply_root_motion)
    {
      _bg.Motion(gameobject_name, state_name, 0.0f, skip ? 0.0f : duration);
    }

    public void color(float r, float g, float b, float a, float duration)
    {
      _bg.SetColor(new UnityEngine.Color(r, g, b, a), skip ? 0.0f : duration);
    }

    public void color_tween(float fr, float fg, float fb, float fa, float tr, float tg, float tb, float ta, float interval, int method, float duration)
    {
      // The colours, interval and method flag (true when method is above 0) are forwarded; this
      // tween is not affected by skip.
      _bg.SetColorTween(new UnityEngine.Color(fr, fg, fb, fa), new UnityEngine.Color(tr, tg, tb, ta), interval, 0 < method);
    }

    public void color_tween_end()
    {
      _bg.SetColorTweenEnd();
    }

    public void prop_activate(string id, int show)
    {
      // A positive show value turns the prop with this id on; 0 or a negative value turns it off.
      _bg.ShowProp(id, 0 < show);
    }
  }
}
