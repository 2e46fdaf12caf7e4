/*
 * Draws an animated line from caster to target by stretching an instance along the ground
 * direction between them and feeding curve coefficients and colour to its material. Each Execute
 * call advances one step using Time.deltaTime. The constructor runs the first step itself. Release
 * clears the target, after which Execute shrinks and fades the line and calls Destroy once the
 * colour reaches 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

using Engine.Common;

using Game.Studio;
using Game.Utility;
using Game.Battle.Battler;

namespace Game.Battle.Utility
{
	public class BuffLine : ITask
	{
		private static Vector3 position = new Vector3(0f, 0.75f, 0.5f);
		/// <summary>
		/// Four reference points copied into points before each step's changes, so the shared
		/// static array is never modified.
		/// </summary>
		private static Vector3[] basepoints = 
		{
			new Vector3( -0.5f, 0.25f, 0f), new Vector3(0.31f, -0.5f, 0.3f),
			new Vector3(-0.34f, -0.5f, 0.1f), new Vector3(0.5f, 0.25f, 0f),
		};

		private GameObject _instance;

		private IBattler _caster;
		private IBattler _target;
		private Tweener _tweener;
		private Vector3 _curveOffset;
		private Material _mat;
		private float _t;
		private float _color;

		Vector3[] points = new Vector3[4];
		private float _width = 0.6f;

		public BuffLine(GameObject resource, IBattler caster, IBattler target, Vector3 curveOffset, bool glow)
		{
			_instance = UnityEngine.Object.Instantiate(resource, caster.controller.pos + position, Quaternion.identity);
			
			_mat = _instance.GetComponentInChildren<Renderer>().material;
			// A random starting phase keeps several lines from animating in step.
			_t = UnityEngine.Random.Range(0, 2f);

			_caster = caster;
			_target = target;
			_curveOffset = curveOffset;

			if (glow)
				ImageEffectGlow.instance.AddGlowObj(_instance);
			
			status = TaskStatus.Execute;
			Execute();
		}

		public void Release()
		{
			_target = null;
		}

		public void Destroy()
		{
			status = TaskStatus.End;
			ImageEffectGlow.instance.RemoveGlowObj(_instance);
			UnityEngine.Object.Destroy(_instance);
		}

		public int priority
		{
			get { return 0; }
		}

		public TaskStatus status
		{
			get; protected set;
		}

		public void Execute() 
		{
			if (_target == null)
			{
				Vector3 scale = _instance.transform.localScale;
				// Shrinks and fades at 5 per second, so a full 0.6 colour is gone in about 0.12
				// seconds.
				float x = Mathf.Max(scale.x - Time.deltaTime * 5, 0f);
				_instance.transform.localScale = new Vector3(x, 1, _width);
				_color = Mathf.Max(_color - Time.deltaTime * 5.0f, 0f);
				if (_color <= 0) Destroy();
			}
			else
			{
				// y is zeroed so the line stays flat, and the x scale is set to the horizontal
				// distance.
				Vector3 direction = _target.controller.actor.transform.position - _caster.controller.actor.transform.position;
				direction.y = 0f;
				float distance = direction.magnitude;
				direction = direction.normalized;
				float angle = MathUtility.ConvertNormalizedVector2Angle(direction);
				_instance.transform.position = _caster.controller.actor.transform.position + position;
				_instance.transform.rotation = Quaternion.Euler(0, angle, 0);
				_instance.transform.localScale = new Vector3(distance, 1, _width);
				// Fades in at 1 per second up to 0.6.
				_color = Mathf.Min(_color + Time.deltaTime, 0.6f);
			}

			_t += Time.deltaTime * 0.75f;
			// The phase wraps within [0, 3), matching the period of the sine and cosine below, so
			// the wrap causes no jump.
			if (_t > 3f) _t -= 3f;

			_mat.SetVector("_Color", new Vector4(_color, _color, _color, 1f));
			_mat.SetVector("_DistortionTex_ST", new Vector4(1f, 1f, _t, _t / 1f));

			basepoints.CopyTo(points, 0);
			points[1].z = Mathf.Sin(_t / 3f * Mathf.PI * 2f) * points[1].z;
			points[2].z = Mathf.Cos(_t / 3f * Mathf.PI * 2f) * points[2].z;

			// cx is chosen so ax + bx + cx equals points[3] - points[0]; a polynomial that starts
			// at points[0] with these coefficients therefore ends at points[3] at parameter 1.
			float ax = 3f * (points[0].x + points[1].x - points[0].x);
			float bx = 3f * (points[3].x + points[2].x - (points[0].x + points[1].x)) - ax;
			float cx = points[3].x - points[0].x - ax - bx;

			float ay = 3f * (points[0].y + points[1].y - points[0].y);
			float by = 3f * (points[3].y + points[2].y - (points[0].y + points[1].y)) - ay;
			float cy = points[3].y - points[0].y - ay - by;

			float az = 3f * (points[0].z + points[1].z - points[0].z);
			float bz = 3f * (points[3].z + points[2].z - (points[0].z + points[1].z)) - az;
			float cz = points[3].z - points[0].z - az - bz;

			_mat.SetVector("_Point", points[0]);
			_mat.SetVector("_A", new Vector4( cx,  cy,  cz, 0f));
			_mat.SetVector("_B", new Vector4( bx,  by,  bz, 0f));
			_mat.SetVector("_C", new Vector4( ax,  ay,  az, 0f));
		}
	}
}
