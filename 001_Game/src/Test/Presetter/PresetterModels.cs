/*
 * Reads unit presets from a text resource and holds them as models that can be deep-copied. Load
 * parses the "preset" TextAsset line by line. A line starting with "----" begins a new preset
 * named by the rest of that line, the next line lists its equip ids, and each later non-empty line
 * describes one unit until the next marker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Master.Entity;

namespace Test.Presetter
{

	public class PresetsModel
	{

		public List<PresetModel> presets;

		public PresetsModel()
		{

		}

		public void Load()
		{
			// The list is reset on each call and stays empty when the resource is missing.
			presets = new List<PresetModel>();
			var f = Resources.Load<TextAsset>("preset");
			if (null == f) {
				return;
			}
			var lines = f.text.Split('\n');
			PresetModel preset = null;
			for (var i = 0; i < lines.Length; i++) {
				var line = lines[i];
				if (line.StartsWith("----")) {
					if (preset != null) {
						presets.Add(preset);
					}
					preset = new PresetModel();
					preset.name = line.Replace("----", string.Empty);
					// The line right after a header is always read as the equip id list, even when
					// it is blank.
					i++;
					line = lines[i];
					var tokens = line.Split(' ');
					if (!String.IsNullOrEmpty(line)) {
						// For example, "101 102" gives [101, 102], and an empty line gives an
						// empty list.
						preset.equipIds = new List<string>(tokens).ConvertAll<int>(int.Parse);
					} else {
						preset.equipIds = new List<int>();
					}
					preset.units = new List<PresetUnitModel>();
				} else {
					if (string.IsNullOrEmpty(line)) {
						continue;
					}
					// For example, the unit line "5001 10 1,2,3,4,5,6 7 8" gives unitId 5001 and
					// level 10. It sets weapons 1 and 2, protectors 3 and 4, accessories 5 and 6,
					// and awakening elements [7, 8].
					var tokens = line.Split(' ');
					PresetUnitModel unit = new PresetUnitModel();
					unit.unitId = int.Parse(tokens[0]);
					unit.level = int.Parse(tokens[1]);
					var equipTokens = tokens[2].Split(',');
					unit.weapon1Id = int.Parse(equipTokens[0]);
					unit.weapon2Id = int.Parse(equipTokens[1]);
					unit.protector1Id = int.Parse(equipTokens[2]);
					unit.protector2Id = int.Parse(equipTokens[3]);
					unit.accesory1Id = int.Parse(equipTokens[4]);
					unit.accesory2Id = int.Parse(equipTokens[5]);

					unit.awakingElementIds = new List<int>();
					// Tokens from index 3 onward are awakening element ids, so a line with only
					// three tokens gets none.
					for (var j = 3; j < tokens.Length; j++) {
						unit.awakingElementIds.Add(int.Parse(tokens[j]));
					}
					preset.units.Add(unit);
				}
			}
			// The last preset has no following header to flush it, so it is added here.
			if (preset != null) {
				presets.Add(preset);
			}
		}						
	}

	public class PresetModel
	{
		public string name;

		public List<int> equipIds;

		public List<PresetUnitModel> units;

		public PresetModel()
		{
			name = "New Preset";
			equipIds = new List<int>();
			units = new List<PresetUnitModel>();
		}

		/// <summary>
		/// Gives a deep copy whose name has " Copy" appended. New lists are created and each unit
		/// is cloned, so editing the copy leaves the source unchanged.
		/// </summary>
		public PresetModel Clone()
		{
			var copy = new PresetModel ();
			copy.name = name + " Copy";
			copy.equipIds = new List<int> (equipIds);
			copy.units = new List<PresetUnitModel> ();
			foreach (var unit in units) {
				copy.units.Add (unit.Clone ());
			}
			return copy;
		}

	}

	public class PresetUnitModel
	{
		public int unitId;
		public int level;
		public int weapon1Id;
		public int weapon2Id;
		public int protector1Id;
		public int protector2Id;
		public int accesory1Id;
		public int accesory2Id;
		public List<int> awakingElementIds;

		public PresetUnitModel()
		{
			awakingElementIds = new List<int>();
		}

		/// <summary>
		/// Looks up the master unit by unitId on every access, so the result follows the current
		/// unitId value.
		/// </summary>
		public Unit unit { get { return Master.Units.GetById(unitId); } }

		public PresetUnitModel Clone()
		{
			var copy = new PresetUnitModel ();
			copy.unitId = this.unitId;
			copy.level = this.level;
			copy.weapon1Id = this.weapon1Id;
			copy.weapon2Id = this.weapon2Id;
			copy.protector1Id = this.protector1Id;
			copy.protector2Id = this.protector2Id;
			copy.accesory1Id = this.accesory1Id;
			copy.accesory2Id = this.accesory2Id;
			// A new list, so the two models do not share awakening ids.
			copy.awakingElementIds = new List<int> (this.awakingElementIds);
			return copy;
		}
	}
}
