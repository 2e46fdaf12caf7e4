/*
 * Scans Lua cutscene script text line by line for known calls and collects the asset names passed
 * to them. Results are cached statically under the bundle name joined to the script name. Nested
 * play_cinema calls go back through LuaCutsceneAssetDescripter, so the scripts they name add their
 * own assets to the list.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Game.Studio
{
	public class LuaRawDescripter
	{
		private string _bundleName;
		private string _luaName;
		private string _raw;

		private static Dictionary<string, List<string>> cache = new Dictionary<string, List<string>>();

		public static void ClearCache()
		{
			cache = new Dictionary<string, List<string>>();
		}

		public LuaRawDescripter(string _bundleName, string _luaName, string _raw)
		{
			this._bundleName = _bundleName;
			this._luaName = _luaName;
			this._raw = _raw;
		}

		public List<string> ReferencedAssetNameList()
		{
			if (cache.ContainsKey(_bundleName + _luaName))
			{
				return cache[_bundleName + _luaName];
			}

			List<string> result = ParseCinemaScript(_raw);

			cache.Add(_bundleName + _luaName, result);

			return result;
		}

		private List<string> ParseCinemaScript(string src)
		{
			List<string> result = new List<string>();
			// Each line is matched by substring rather than parsed as Lua, so a call split across
			// lines is not found.
			string[] texts = src.Split('\n');
			foreach (var line in texts)
			{
				if (line.Contains("play_cinema("))
				{
					var datas = ParseArguments(line, "play_cinema");
					foreach (var data in datas)
					{
						// Each parsed argument on the line, with .lua appended, is treated as the
						// name of a nested script.
						LuaCutsceneAssetDescripter descripter = new LuaCutsceneAssetDescripter(data + ".lua");
						result.AddRange(descripter.ReferencedAssetNameList());
					}
				}
				else if (line.Contains("play_cinema_tobattle("))
				{
					var datas = ParseArguments(line, "play_cinema_tobattle");
					foreach (var data in datas)
					{
						LuaCutsceneAssetDescripter descripter = new LuaCutsceneAssetDescripter(data + ".lua");
						result.AddRange(descripter.ReferencedAssetNameList());
					}
				}
				// Creation calls are recognised only on lines that declare a local, and each reads
				// a fixed argument: the second for actor and props, the third for particle, the
				// first for theater.
				if (line.StartsWith("local "))
				{
					if (line.Contains("create_actor"))
					{
						var create_actor = ParseArguments(line, "create_actor");
						result.Add(create_actor[1]);
					}
					else if (line.Contains("create_props"))
                    {
						var create_props = ParseArguments(line, "create_props");
						result.Add(create_props[1]);
                    }
					else if (line.Contains("create_particle"))
					{
						var create_particle = ParseArguments(line, "create_particle");
						result.Add(create_particle[2]);
					}
					else if (line.Contains("create_picture"))
                    {
						var create_picture = ParseArguments(line, "create_picture");
						// Drops everything from the last underscore, so "bg_01" becomes "bg".
						result.Add(create_picture[1].Substring(0, create_picture[1].LastIndexOf('_')));
					}
                    else if (line.Contains("create_theater"))
                    {
						var create_theater = ParseArguments(line, "create_theater");
						result.Add(create_theater[0]);
                    }
				}
				else if (line.Contains("asset_motion("))
				{
					// Checked only on lines that do not start with local; the fifth argument is
					// taken.
					var asset_motion = ParseArguments(line, "asset_motion");
					result.Add(asset_motion[4]);
				}
			}
			return result;
		}

		private string[] ParseArguments(string src, string function_name)
		{
			// The argument count is the number of commas on the whole line plus one, so commas
			// outside the call also add groups.
			int arguments = src.Length - src.Replace(",", string.Empty).Length + 1;
			if (arguments == 0)
			{
				return null;
			}
			string pattern = string.Empty;
			for (int i = 0; i < arguments; i++)
			{
				pattern += "(.+?)" + ',';
			}
			// For two arguments the pattern becomes create_actor\((.+?),(.+?)\); each lazy group
			// stops at the next comma, and the last one ends at the first closing parenthesis
			// after it.
			pattern = function_name + "\\(" + pattern.TrimEnd(',') + "\\)";
			Regex regex = new Regex(pattern);
			Match match = regex.Match(src);
			string[] datas = new string[arguments];
			for (int i = 0; i < arguments; i++)
			{
				// Surrounding double quotes are stripped, so create_actor("a","b") yields a and b;
				// if the pattern does not match, each entry is an empty string.
				datas[i] = match.Groups[i + 1].Value.TrimStart('"').TrimEnd('"');
			}
			return datas;
		}
	}
}
