/*
 * Describes a face sheet cut into an xDiv by yDiv grid, where each Mapping tags one cell with a
 * name and a face part, and each Timeline places named cells over time on four part tracks.
 * ChangeMappingPart, SetMapipngName and IsDuplicatedNamePart edit and check the mapping list cell
 * by cell. Evaluate turns a timeline at a given time into one Mapping per part through
 * TimelineState, and TexCoord turns a cell into a UV rectangle. Init must run on a freshly created
 * instance, because the lookups walk mapping and animation without null checks.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Game.Studio
{
	[System.Serializable]
	public class ActorFaceAnimationDescription : ScriptableObject
	{
		/// <summary>
		/// Grid size of the sheet; TexCoord divides by both, so neither may be zero.
		/// </summary>
		public int xDiv = 8;
		public int yDiv = 8;

		[SerializeField]
		public List<Mapping> mapping;

		[SerializeField]
		public List<Timeline> animation;

		[System.Serializable]
		public class Mapping
		{
			public string name;
			public FacePart part;
			public int x;
			public int y;

			public Mapping(string name, FacePart part, int x, int y)
			{
				this.name = name;
				this.part = part;
				this.x = x;
				this.y = y;
			}
		}

		/// <summary>
		/// NULL marks a cell that keeps its name but belongs to no part, and such cells are skipped
		/// by the duplicate check.
		/// </summary>
		public enum FacePart
		{
			FACE = 0,
			EYE,
			MOUSE,
			BLOW,
			NULL,
		}

		[System.Serializable]
		public class Timeline
		{
			public string name;
			public bool loop;
			public List<TimelineItem> face;
			public List<TimelineItem> eye;
			public List<TimelineItem> mouse;
			public List<TimelineItem> blow;

			[System.Serializable]
			public class TimelineItem
			{
				public float time;
				public string name;

				public TimelineItem(float time, string name)
				{
					this.time = time;
					this.name = name;
				}

				public TimelineItem(TimelineItem src)
				{
					time = src.time;
					name = src.name;
				}
			}

			public Timeline(string n)
			{
				this.name = n;
				face = new List<TimelineItem>();
				eye = new List<TimelineItem>();
				mouse = new List<TimelineItem>();
				blow = new List<TimelineItem>();
			}

			/// <summary>
			/// Seeds each track with one key at time 0 that names the first mapping of that part,
			/// so a new timeline shows a full face at once; a part with no mapping gets an empty
			/// track.
			/// </summary>
			public Timeline(string n, ActorFaceAnimationDescription desc)
			{
				name = n;
				face = new List<TimelineItem>();
				Mapping faceMapping = desc.FindMapping(FacePart.FACE);
				if (faceMapping != null)
				{
					this.face.Add(new Game.Studio.ActorFaceAnimationDescription.Timeline.TimelineItem(0, faceMapping.name));
				}
				eye = new List<TimelineItem>();
				Mapping eyeMapping = desc.FindMapping(FacePart.EYE);
				if (eyeMapping != null)
				{
					this.eye.Add(new Game.Studio.ActorFaceAnimationDescription.Timeline.TimelineItem(0, eyeMapping.name));
				}
				mouse = new List<TimelineItem>();
				Mapping mouseMapping = desc.FindMapping(FacePart.MOUSE);
				if (mouseMapping != null)
				{
					this.mouse.Add(new Game.Studio.ActorFaceAnimationDescription.Timeline.TimelineItem(0, mouseMapping.name));
				}
				blow = new List<TimelineItem>();
				Mapping blowMapping = desc.FindMapping(FacePart.BLOW);
				if (blowMapping != null)
				{
					this.blow.Add(new Game.Studio.ActorFaceAnimationDescription.Timeline.TimelineItem(0, blowMapping.name));
				}
			}

			/// <summary>
			/// Deep copy: every key is copied one by one, so editing the copy's keys leaves src
			/// unchanged.
			/// </summary>
			public Timeline(Timeline src)
			{
				name = src.name;
				loop = src.loop;
				face = new List<TimelineItem>();
				foreach (var item in src.face)
				{
					face.Add(new TimelineItem(item));
				}
				eye = new List<TimelineItem>();
				foreach (var item in src.eye)
				{
					eye.Add(new TimelineItem(item));
				}
				mouse = new List<TimelineItem>();
				foreach (var item in src.mouse)
				{
					mouse.Add(new TimelineItem(item));
				}
				blow = new List<TimelineItem>();
				foreach (var item in src.blow)
				{
					blow.Add(new TimelineItem(item));
				}
			}
		}

		/// <summary>
		/// Reports whether another cell on the grid has the same name and the same part as the cell
		/// at (x, y). Cells that are absent, unnamed or set to NULL never count, either as the
		/// subject or as a match. The scan covers the xDiv by yDiv cells through GetMapping, so
		/// mappings outside the grid are never compared.
		/// </summary>
		public bool IsDuplicatedNamePart(int x, int y)
		{
			var mapping = GetMapping(x, y);
			if (mapping == null)
			{
				return false;
			}
			if (string.IsNullOrEmpty(mapping.name))
			{
				return false;
			}
			if (mapping.part == FacePart.NULL)
			{
				return false;
			}
			for (int i = 0; i < xDiv; i++)
			{
				for (int j = 0; j < yDiv; j++)
				{
					if ((x == i) && (y == j))
					{
						continue;
					}
					var mappingI = GetMapping(i, j);
					if (mappingI == null)
					{
						continue;
					}
					if (mappingI.part == FacePart.NULL)
					{
						continue;
					}
					if (string.IsNullOrEmpty(mappingI.name))
					{
						continue;
					}
					if (mappingI.name == mapping.name && mappingI.part == mapping.part)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Row y counts from the top while UV space starts at the bottom, hence the flip. On an 8
		/// by 8 grid, cell (2, 0) gives x = 0.25, y = 1 − 1/8 = 0.875 and size 0.125 by 0.125.
		/// </summary>
		public Rect TexCoord(int x, int y)
		{
			return new Rect((float)x / xDiv, 1f - (float)(y + 1) / yDiv, 1f / xDiv, 1f / yDiv);
		}

		/// <summary>
		/// Returns the first mapping at the cell in list order, or null.
		/// </summary>
		public Mapping GetMapping(int x, int y)
		{
			foreach (var item in this.mapping)
			{
				if (item.x != x) continue;
				if (item.y != y) continue;
				return item;
			}
			return null;
		}

		/// <summary>
		/// Gives an empty string rather than null when the cell is unmapped.
		/// </summary>
		public string GetMappingName(int x, int y)
		{
			foreach (var item in this.mapping)
			{
				if (item.x != x) continue;
				if (item.y != y) continue;
				return item.name;
			}
			return string.Empty;
		}

		/// <summary>
		/// Cycles the cell's part FACE, EYE, MOUSE, BLOW, NULL and back to FACE; an unmapped cell
		/// is added as FACE. Only the BLOW step falls through to the sort, and every other branch
		/// returns first.
		/// </summary>
		public void ChangeMappingPart(int x, int y)
		{
			var mapping = GetMapping(x, y);
			if (mapping == null)
			{
				this.mapping.Add(new Mapping(name, FacePart.FACE, x, y));
				return;
			}
			if (mapping.part == FacePart.NULL)
			{
				mapping.part = FacePart.FACE;
				return;
			}
			if (mapping.part == FacePart.FACE)
			{
				mapping.part = FacePart.EYE;
				return;
			}
			if (mapping.part == FacePart.EYE)
			{
				mapping.part = FacePart.MOUSE;
				return;
			}
			if (mapping.part == FacePart.MOUSE)
			{
				mapping.part = FacePart.BLOW;
				return;
			}
			if (mapping.part == FacePart.BLOW)
			{
				mapping.part = FacePart.NULL;
			}
			this.mapping.Sort(true, obj => obj.x, obj => obj.y);
		}

		/// <summary>
		/// An unmapped cell is added with the given name as FACE, an empty name removes an existing
		/// mapping, and otherwise a NULL part is set back to FACE before the rename.
		/// </summary>
		public void SetMapipngName(int x, int y, string name)
		{
			Mapping mapping = GetMapping(x, y);
			if (mapping == null)
			{
				this.mapping.Add(new Mapping(name, FacePart.FACE, x, y));
				return;
			}
			if (string.IsNullOrEmpty(name))
			{
				this.mapping.Remove(mapping);
				return;
			}
			if (mapping.part == FacePart.NULL)
			{
				mapping.part = FacePart.FACE;
			}
			mapping.name = name;
			this.mapping.Sort(true, obj => obj.x, obj => obj.y);
		}

		/// <summary>
		/// First mapping of the part in list order, or null when the part has none.
		/// </summary>
		public Mapping FindMapping(FacePart part)
		{
			return mapping.Find(obj => obj.part == part);
		}

		public Timeline GetAnim(string key)
		{
			for (int i = 0; i < animation.Count; i++)
			{
				if (animation[i].name != key)
				{
					continue;
				}
				return animation[i];
			}
			return null;
		}

		public void Init()
		{
			mapping = new List<Mapping>();
			animation = new List<Timeline>();
		}

		/// <summary>
		/// Returns null for an unknown animation name, so callers must check before they read the
		/// parts.
		/// </summary>
		public TimelineState Evaluate(string anim_name, float time)
		{
			var anim = GetAnim(anim_name);
			if (anim == null)
			{
				return null;
			}
			return new TimelineState(mapping, GetAnim(anim_name), time);
		}

		/// <summary>
		/// Snapshot of the four mappings shown at one moment. A part stays null when its track has
		/// no key at or before the time, when the key's name is empty, or when no mapping matches
		/// both that name and that part.
		/// </summary>
		public class TimelineState
		{
			public Mapping face;
			public Mapping eye;
			public Mapping mouse;
			public Mapping blow;

			public TimelineState(List<Mapping> mapping, Timeline timeline, float time)
			{
				// FindLast takes the last key in list order whose time has been reached: with keys
				// at 0, 1 and 2 and a time of 1.5, it picks the key at 1. This matches time order
				// only while the track is kept sorted.
				var face_item = timeline.face.FindLast(obj => obj.time <= time);
				if (face_item != null)
				{
					if (!string.IsNullOrEmpty(face_item.name))
					{
						face = mapping.Find(obj => obj.name == face_item.name && obj.part == FacePart.FACE);
					}
				}

				var eye_item = timeline.eye.FindLast(obj => obj.time <= time);
				if (eye_item != null)
				{
					if (!string.IsNullOrEmpty(eye_item.name))
					{
						eye = mapping.Find(obj => obj.name == eye_item.name && obj.part == FacePart.EYE);
					}
				}

				var mouse_item = timeline.mouse.FindLast(obj => obj.time <= time);
				if (mouse_item != null)
				{
					if (!string.IsNullOrEmpty(mouse_item.name))
					{
						mouse = mapping.Find(obj => obj.name == mouse_item.name && obj.part == FacePart.MOUSE);
					}
				}

				var blow_item = timeline.blow.FindLast(obj => obj.time <= time);
				if (blow_item != null)
				{
					if (!string.IsNullOrEmpty(blow_item.name))
					{
						blow = mapping.Find(obj => obj.name == blow_item.name && obj.part == FacePart.BLOW);
					}
				}
			}
		}
	}
}
