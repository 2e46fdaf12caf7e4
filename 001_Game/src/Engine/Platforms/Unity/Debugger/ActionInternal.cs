/*
 * Holds one debug value and converts between it and display text. GetValue parses typed text into
 * the value and pushes it through the setter. UpdateValue pulls a fresh value through the getter.
 * Both return the result as text.
 */
using System;
using UnityEngine;

namespace Engine.Platforms.Unity.Debugger
{
	/// <summary>
	/// 中で処理を行うAction群
	/// </summary>
	public class ActionInternal<INITIALIZE> : IActionInternal
	{
		private object _current;
		private Func<INITIALIZE> _getter;
		private Action<INITIALIZE> _setter;

		public ActionInternal(INITIALIZE startValue, Func<INITIALIZE> getter, Action<INITIALIZE> setter)
		{
			_current = startValue;
			if (getter != null)
				_getter = getter;
			if (setter != null)
				_setter = setter;
		}

		/// <summary>
		/// Parsing depends on INITIALIZE. For int, float or double, unparsable text leaves the
		/// previous value in place, and that value is passed to the setter again. Strings are
		/// stored as given. Without a setter nothing changes.
		/// </summary>
		public string GetValue(string value)
		{
			if (_setter != null)
			{
				var type = typeof(INITIALIZE);
				if (type == typeof(int))
				{
					int val;
					if (int.TryParse(value, out val) == true)
					{
						_current = val;
					}
					else
					{
						val = int.Parse(_current.ToString());
					}
					_setter((INITIALIZE)_current);
				}
				else if (type == typeof(float))
				{
					float val;
					if (float.TryParse(value, out val) == true)
					{
						_current = val;
					}
					else
					{
						val = float.Parse(_current.ToString());
					}
					_setter((INITIALIZE)_current);
				}
				else if (type == typeof(string))
				{
					_current = value;
					_setter((INITIALIZE)_current);
				}
				else if (type == typeof(double))
				{
					double val;
					if (double.TryParse(value, out val) == true)
					{
						_current = val;
					}
					else
					{
						val = double.Parse(_current.ToString());
					}
					_setter((INITIALIZE)_current);
				}
				else if (type == typeof(bool))
				{
					bool val;
					if (bool.TryParse(value, out val))
					{
						_current = val;
					}
					else
					{
						val = bool.Parse(_current.ToString());
					}

					// The parsed bool is negated before storing, so entering "True" stores false.
					_current = !val;
					_setter((INITIALIZE)_current);
				}
				else
				{
					Debug.LogError("Unknown parameter : " + value);
				}
			}
			return _current.ToString();
		}

		/// <summary>
		/// Without a getter, as with text boxes, the last stored value is shown.
		/// </summary>
		public string UpdateValue()
		{
			if (_getter != null)
			{
				INITIALIZE num = _getter();
				_current = num;
			}
			return _current.ToString();
		}
	}
}
