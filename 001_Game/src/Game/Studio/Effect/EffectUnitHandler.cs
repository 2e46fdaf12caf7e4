/*
 * Wraps one EffectUnitController and adds the effect unit, the character and the motion timing
 * table. SetUnit stores the unit, and without it every Play returns without doing anything.
 * SetChara binds the character's anchors and rebuilds the TransformParameterEditor over them,
 * which Play needs to attach clips to anchors. The name-based Play looks up timing rows by model
 * and motion name and forwards them to the controller, and Execute steps it each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.MasterLegacy;

namespace Game.Studio.Effect
{
	public class EffectUnitHandler
	{
		private EffectUnit _unit;
		private EffectUnitController _effectUnitController;
		private TransformParameterEditor _charaTransformParamEditor;
		public GameObject _characterInstance;
		private EffectMotionTimings _timingMasters; 
		/// <summary>
		/// The timing table starts with one row built from two empty strings.
		/// </summary>
		public EffectUnitHandler(EffectAnchors anchors)
		{
			_effectUnitController = new EffectUnitController(anchors);
			_timingMasters = new EffectMotionTimings();
			_timingMasters.rowList.Add(new EffectMotionTimingsRow(string.Empty, string.Empty));
		}
		public EffectUnitHandler(EffectAnchors anchors, EffectMotionTimings timings)
		{
			_effectUnitController = new EffectUnitController(anchors);
			_timingMasters = timings;
		}

		public EffectUnitController effectUnitController { get { return _effectUnitController; } set { _effectUnitController = value; } }
		public TransformParameterEditor charaTransformParamEditor { get { return _charaTransformParamEditor; } set { _charaTransformParamEditor = value; } }
		public GameObject characterInstance { get { return _characterInstance; } set { _characterInstance = value; } }
		public float currentTime { set { _effectUnitController.currentTime = value; } }
		public float startTime { get { return _effectUnitController.startTime; } }
		public float endTime { get { return _effectUnitController.endTime; } }

		public void DestroyEffect()
		{
			_effectUnitController.DestroyEffect();
		}

		public void ReleaseResources()
		{
			_effectUnitController.ReleaseResources();
		}

		public void SetUnit(EffectUnit unit)
		{
			_unit = unit;
		}

		/// <summary>
		/// Plays with no root, no offset and empty model and motion names.
		/// </summary>
		public void Play()
		{
			Play(null, Vector3.zero, string.Empty, string.Empty);
		}

		public void Play(GameObject root, Vector3 offset, string modelName, string motionName)
		{
			var timings = _timingMasters.GetRowsByMotionName(modelName, motionName, true);
			Play(root, offset, Quaternion.identity, timings);
		}

		/// <summary>
		/// Uses an identity rotation offset.
		/// </summary>
		public void Play(GameObject root, Vector3 offsetPos, List<EffectMotionTimingsRow> timings)
		{
			// Without a unit nothing is played and no error is raised.
			if (_unit==null)
			{
				return;
			}
			_effectUnitController.Play(root, offsetPos, Quaternion.identity, _unit, timings, _charaTransformParamEditor);
		}

		public void Play(GameObject root, Vector3 offsetPos, Quaternion offsetRot, List<EffectMotionTimingsRow> timings)
		{
			if (_unit==null)
			{
				return;
			}
			_effectUnitController.Play(root, offsetPos, offsetRot, _unit, timings, _charaTransformParamEditor);
		}
		
		public void Pause()
		{
			_effectUnitController.Pause();
		}

		/// <summary>
		/// The controller is bound first so its anchor list is filled before the new editor is
		/// built from it. The previous editor is destroyed so only one remains. Here allowclone
		/// defaults to true, unlike the controller's default of false.
		/// </summary>
		public void SetChara(GameObject chara, bool allowclone=true)
		{
			_characterInstance = chara;
			_effectUnitController.BindTransform(_characterInstance.transform, allowclone);
			if (_charaTransformParamEditor != null)
			{
				_charaTransformParamEditor.Destroy();
			}
			_charaTransformParamEditor = new TransformParameterEditor(_characterInstance.transform, _effectUnitController);
		}

		public bool Execute(Camera camera)
		{
			return _effectUnitController.Execute(camera);
		}
	}

}
