/*
 * Builds the anchor list for a bound character from the anchor master rows, exposes it through
 * index-based accessors, and owns the EffectUnitPlayer instances that play an effect.
 * BindTransform fills the anchors, and Play turns each anchor label into a node from the
 * TransformParameterEditor. Play then starts one player per timing row. Time setting, pausing and
 * per-frame Execute go to every player, while startTime and endTime are the earliest start and the
 * latest end across them. The constructor and BindTransform create the list, but Clear leaves it
 * null, so BindTransform must run again before Count or any index accessor.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.MasterLegacy;

namespace Game.Studio.Effect
{
	public class EffectUnitController : ITransformParameter
	{
		private EffectAnchors _anchorMasters;
		private List<EffectUnitPlayer> _effectPlayers = new List<EffectUnitPlayer>();
		private List<AnchorDescription> _anchors;
		public EffectUnitController(EffectAnchors anchors)
		{
			_anchorMasters = anchors;
			_anchors = new List<AnchorDescription>();
		}
		public EffectAnchors masters { get { return _anchorMasters; } }
		public List<AnchorDescription> anchors { get { return _anchors; } }
		/// <summary>
		/// Setter only: each player records its previous time and is flagged for one evaluation, so
		/// a scrub takes effect on the next Execute even when paused.
		/// </summary>
		public float currentTime {
			set
			{
				for (int i = 0; i < _effectPlayers.Count; i++)
				{
					_effectPlayers[i].currentTime = value;
				}
			}
		}
		/// <summary>
		/// Earliest start over all players, or 0 with no players; players starting at 1.5 and 0.5
		/// give 0.5.
		/// </summary>
		public float startTime {
			get
			{
				if (_effectPlayers.Count == 0)
				{
					return 0f;
				}
				float ret = float.MaxValue;
				for (int i = 0; i < _effectPlayers.Count; i++)
				{
					float t = _effectPlayers[i].startTime;
					if (ret > t)
					{
						ret = t;
					}
				}
				return ret;
			}
		}
		/// <summary>
		/// Latest end over all players, or 0 with no players.
		/// </summary>
		public float endTime {
			get
			{
				if (_effectPlayers.Count == 0)
				{
					return 0f;
				}
				float ret = float.MinValue;
				for (int i = 0; i < _effectPlayers.Count; i++)
				{
					float t = _effectPlayers[i].endTime;
					if (ret < t)
					{
						ret = t;
					}
				}
				return ret;
			}
		}
		public Transform boundTransform;
		/// <summary>
		/// Rows whose modelName equals the object's name are added first; then rows with an empty
		/// modelName are added unless a model-specific row already claimed that label, so specific
		/// rows override generic ones. With allowclone, an instance named "Hero(Clone)" matches
		/// rows for "Hero". Two generic rows with one label are both added.
		/// </summary>
		public void BindTransform(Transform transform, bool allowclone = false)
		{
			this.boundTransform = transform;
			if (_anchors == null)
			{
				_anchors = new List<AnchorDescription>();
			} else {
				_anchors.Clear();
			}
			string name = transform.gameObject.name;
			if (allowclone)
			{
				name = name.Replace("(Clone)", string.Empty);
			}
			// modelName 指定の紐付けを優先
			List<string> labels = new List<string>();
			foreach (var anchor in _anchorMasters.rowList)
			{
				if (anchor.modelName == name)
				{
					_anchors.Add(new AnchorDescription(anchor));
					labels.Add(anchor.label);
				}
			}
			// modelName 定義なしで指定がなかったラベルのアンカーを追加
			foreach (var anchor in _anchorMasters.rowList)
			{
				if (string.IsNullOrEmpty(anchor.modelName) && (labels.Contains(anchor.label)==false))
				{
					_anchors.Add(new AnchorDescription(anchor));
				}
			}
		}
		/// <summary>
		/// Hands each player's unit back to ContentsManager; the players stay in the list until
		/// DestroyEffect.
		/// </summary>
		public void ReleaseResources()
		{
			for (int i = 0; i < _effectPlayers.Count; i++)
			{
				Engine.Common.Singleton<ContentsManager>.instance.Release(_effectPlayers[i].unit);
			}
		}
		/// <summary>
		/// Destroys each player's live clips and empties the list; Play appends players, so without
		/// this calls accumulate.
		/// </summary>
		public void DestroyEffect()
		{
			for (int i = 0; i < _effectPlayers.Count; i++)
			{
				_effectPlayers[i].Destroy();
			}
			_effectPlayers.Clear();
		}
		public void Clear()
		{
			_anchors.Clear();
			_anchors = null;
		}
		/// <summary>
		/// Anchor i is paired with the editor's nodes[i], so the editor's node order must match
		/// _anchors. Without an editor the dictionary is empty and every clip plays at the root.
		/// Each timing row adds a player delayed by that row's time.
		/// </summary>
		public void Play(GameObject root, Vector3 offsetPos, Quaternion offsetRot, EffectUnit unit, List<EffectMotionTimingsRow> timings, TransformParameterEditor _charaTransformParamEditor)
		{
			Dictionary<string, GameObject> nodeDict = new Dictionary<string, GameObject>();
			if (_charaTransformParamEditor != null)
			{
				for (int i = 0; i < Count; i++)
				{
					string label = GetLabel(i);
					if (string.IsNullOrEmpty(label) == false)
					{
						if (nodeDict.ContainsKey(label))
						{
							// On a duplicate label the first anchor wins and later ones are
							// ignored.
							Debug.LogWarning(root.name + "の" + label + "のアンカーが重複している");
						}
						else
						{
							nodeDict.Add(label, _charaTransformParamEditor.nodes[i]);
						}
					}
				}
			}
			for (int i = 0; i < timings.Count; i++)
			{
				var player = new EffectUnitPlayer(unit);
				player.Play(root, nodeDict, offsetPos, offsetRot, timings[i].time);
				_effectPlayers.Add(player);
			}
		}

		public void Pause()
		{
			for (int i = 0; i < _effectPlayers.Count; i++)
			{
				_effectPlayers[i].Pause();
			}
		}

		/// <summary>
		/// Steps every player, then returns true only if all report Stop afterwards; with no
		/// players it returns true.
		/// </summary>
		public bool Execute(Camera camera)
		{
			bool ret = true;
			for (int i = 0; i < _effectPlayers.Count; i++)
			{
				_effectPlayers[i].Execute(camera);
				if (_effectPlayers[i].playingStatus != EffectUnitPlayer.PlayingStatus.Stop)
				{
					ret = false;
				}
			}
			return ret;
		}

		// ITransformParameter
		public int Count { get { return _anchors.Count; } }
		/// <summary>
		/// One-based and zero-padded: index 0 gives "anchor001", index 11 gives "anchor012".
		/// </summary>
		public string GetNodeName(int index) { return "anchor" + (index + 1).ToString("000"); }
		public string GetLabel(int index) { return _anchors[index].master.label; }
		public void SetLabel(int index, string label) { _anchors[index].master.label = label; }
		/// <summary>
		/// Only null counts as no parent; an empty string counts as a parent.
		/// </summary>
		public bool hasParent(int index) { return _anchors[index].master.parentNodeName != null; }
		public string GetParent(int index) { return _anchors[index].master.parentNodeName; }
		public void SetParent(int index, string name) { _anchors[index].master.parentNodeName = name; }
		public Vector3 GetPos(int index) { return new Vector3(_anchors[index].master.posX, _anchors[index].master.posY, _anchors[index].master.posZ); }
		public void SetPos(int index, Vector3 pos) { _anchors[index].master.posX = pos.x; _anchors[index].master.posY = pos.y; _anchors[index].master.posZ = pos.z; }
		/// <summary>
		/// Rotation is stored as Euler degrees; SetRot writes back eulerAngles in the 0–360 range,
		/// so a stored -90 returns as 270.
		/// </summary>
		public Quaternion GetRot(int index) { return Quaternion.Euler(_anchors[index].master.rotX, _anchors[index].master.rotY, _anchors[index].master.rotZ); }
		public void SetRot(int index, Quaternion rot) { Vector3 euler = rot.eulerAngles; _anchors[index].master.rotX = euler.x; _anchors[index].master.rotY = euler.y; _anchors[index].master.rotZ = euler.z; }
		/// <summary>
		/// Scale is fixed at one and SetScale discards its input.
		/// </summary>
		public Vector3 GetScale(int index) { return Vector3.one; }
		public void SetScale(int index, Vector3 scl) { }
		public System.Action<int> OnSelected { get; set; }
	}
}
