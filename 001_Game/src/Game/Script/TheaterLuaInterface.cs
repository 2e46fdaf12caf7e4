/*
 * Lets Lua scripts show or hide a Theater and play a named state on a named object in it. The skip
 * flag is read at call time, so a skipped motion is requested with zero duration; both motion
 * overloads send the same call.
 */
using DG.Tweening;
using Game.Studio;
using UnityEngine;


namespace Game.Script {
	public class TheaterLuaInterface {
		Game.Studio.Theater _theater;
		public bool skip = false;

		public TheaterLuaInterface(Theater _theater) {
			this._theater = _theater;
		}

		public Game.Studio.Theater theater {
			get { return _theater; }
		}

		public void show() {
			_theater.Show();
		}
		public void hide() {
			_theater.Hide();
		}
		public void motion(string gameobject_name, string state_name, float duration) {
			_theater.Motion(
				gameobject_name,
				state_name,
				0.0f,
				skip ? 0.0f : duration
			);
		}
		public void motion(string gameobject_name, string state_name, float duration, int apply_root_motion) {
			_theater.Motion(
				gameobject_name,
				state_name,
				0.0f,
				skip ? 0.0f : duration
			);
		}
	}
}
