/*
 * Keeps a stack of time-scale factors and sets Time.timeScale to their product after each Push or
 * Pop, e.g. pushing 0.5 then 0.2 gives 0.1, and popping both gives 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Engine.Platforms.Unity {
public static class TimeScaleStack
{
	static Stack<float> _stack;
	static TimeScaleStack()
	{
		_stack = new Stack<float>();
	}

	public static void Push(float timescale)
	{
		// Negative factors are clamped to 0, which stops time until popped.
		timescale = Mathf.Max(0.0f, timescale);
		_stack.Push(timescale);

		Time.timeScale = 1.0f;
		foreach (var n in _stack)
		{
			Time.timeScale *= n;
		}
	}

	public static void Pop()
	{
		if(_stack.Count == 0)
		{
			return;
		}

		_stack.Pop();
		Time.timeScale = 1.0f;
		foreach (var n in _stack)
		{
			Time.timeScale *= n;
		}
	}
}
}
