/*
 * Describes a stage loaded from JSON: its id, skybox and map bundle names, a height, and lists of
 * map pieces, props, areas and battles. Each placed item carries a StageGridLayout of x, y and an
 * Orientation. StageDataModel adjusts the JSON id before its base class parses the text, and it
 * lists the asset names a stage needs. Orientation turns a yaw in degrees into a Unity rotation or
 * direction vector. IntRect answers grid containment and border tests, and BattleDescription holds
 * player positions and enemy placements for one battle.
 */
using Engine.HTTP;
using MsgPack.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine;
using MsgPack;
using System.Xml.Serialization;

namespace Game.Model
{
	public class StageDataModel : BaseDataObject
	{
		public string id;
		public string skyboxMaterialName;
		public string mapBundleName;
		public double height;
		public List<MapLayoutDescription> mapList;
		public List<PropLayoutDescription> propsList;
		public List<AreaDescription> areaList;
		public List<BattleDescription> battleList;
		
		public StageDataModel()
		{
			mapList = new List<MapLayoutDescription>();
			propsList = new List<PropLayoutDescription>();
			areaList = new List<AreaDescription>();
			battleList = new List<BattleDescription>();
		}

		/// <summary>
		/// When the text begins with exactly {"id":0, those 8 characters are replaced by the
		/// current id field in quotes. For example, with id "12", {"id":0,"height":1} becomes
		/// {"id":"12","height":1}. Any other start is passed on unchanged.
		/// </summary>
		public override void BuildFromJson(string jsonString){
			// if start with "{"id":0 replace id 
			if(jsonString.StartsWith("{\"id\":0,",StringComparison.Ordinal)){
				jsonString = "{\"id\":\""+id+"\","+jsonString.Remove(0,8);
			}
			base.BuildFromJson(jsonString);
		}

		public string AssetName(){
			return "stage_" + id;
		}
		
		/// <summary>
		/// Adds the skybox and map bundle names, then the asset names of props whose is_map_prop is
		/// false. Null or empty names are left out, and duplicate names are kept.
		/// </summary>
		public List<string> RequireAssetNameList(){
			var names = new List<string> ();
			
			if (!String.IsNullOrEmpty(skyboxMaterialName)) {
				names.Add (skyboxMaterialName);
			}
			
			if (!String.IsNullOrEmpty(mapBundleName)) {
				names.Add (mapBundleName);			
			}
			
			foreach (var prop in propsList) {
				if(prop.is_map_prop){
					continue;
				}
				
				if (!String.IsNullOrEmpty(prop.asset_name)) {
					names.Add (prop.asset_name);			
				}
			}
			
			return names;
		}
	}

	[System.Serializable]
	public class Orientation
	{
		/// <summary>
		/// Yaw in degrees around the vertical axis, as fed to Quaternion.
		/// </summary>
		public double _angle;

		public Orientation(){
		}

		/// <summary>
		/// Only angles at or above 360 are reduced, by whole turns: 450 becomes 90, but -90 stays
		/// -90. So CounterClockwise from North yields -90 rather than 270, and ModifyAngle is what
		/// brings negatives into range.
		/// </summary>
		public Orientation (double _angle)
		{
			this._angle = _angle;
			while(360.0 <= this._angle)
			{
				this._angle -= 360.0;
			}
		}

        /// <summary>
        /// Exposes the four compass angles to Lua with the same values the North, East, South and
        /// West factories use.
        /// </summary>
        public static void DefineConstant(Script.LuaInstance lua_instance)
        {
			lua_instance._vm["NORTH"] = 0;
			lua_instance._vm["EAST"] = 90;
			lua_instance._vm["SOUTH"] = 180;
			lua_instance._vm["WEST"] = 270;
        }

		public static Orientation North()
		{
			return new Orientation (0);
		}

		public static Orientation East()
		{
			return new Orientation (90);
		}

		public static Orientation South()
		{
			return new Orientation (180);
		}

		public static Orientation West()
		{
			return new Orientation (270);
		}

		/// <summary>
		/// Rotates Vector3.forward by the yaw. For example, East (90) gives about (1, 0, 0) and
		/// South (180) about (0, 0, -1).
		/// </summary>
		public UnityEngine.Vector3 Norm()
		{
			return Quaternion () * UnityEngine.Vector3.forward;
		}

		public UnityEngine.Quaternion Quaternion()
		{
			return UnityEngine.Quaternion.Euler (0, (float)_angle, 0);
		}

		public Orientation Clockwise()
		{
			return new Orientation (_angle + 90.0);
		}

		public Orientation CounterClockwise()
		{
			return new Orientation (_angle - 90.0);
		}

		/// <summary>
		/// Wraps the angle into [0, 360) in place on this instance and also returns a new
		/// Orientation with that value; for example, -90 becomes 270.
		/// </summary>
		public Orientation ModifyAngle()
		{
			while(this._angle < 0.0)
			{
				this._angle += 360.0;
			}
			while(360.0 <= this._angle)
			{
				this._angle -= 360.0;
			}
			return new Orientation (this._angle);
		}
	}

	[System.Serializable]
	public class MapLayoutDescription
	{
		public int id;
		public string asset_name;
		public StageGridLayout layout;

		public MapLayoutDescription (){}
		
		/// <summary>
		/// The copy gets its own StageGridLayout and Orientation, so editing its layout leaves the
		/// source unchanged. The x and y values pass through float on the way.
		/// </summary>
		public MapLayoutDescription (MapLayoutDescription desc)
		{
			id = desc.id;
			asset_name = desc.asset_name;
			layout = new StageGridLayout ((float)desc.layout.x, (float)desc.layout.y, new Orientation(desc.layout.ori._angle));
		}
		public MapLayoutDescription (int id, string asset_name, int x, int y, Orientation ori)
		{
			this.id = id;
			this.asset_name = asset_name;
			this.layout = new StageGridLayout ((float)x, (float)y, new Orientation (ori._angle));
		}
	}
	
	[System.Serializable]
	public class PropLayoutDescription
	{
		public int id;
		public bool is_map_prop;
		public string asset_id;
		public string asset_name;
		public StageGridLayout layout;
		public PropLayoutDescription () { }
		
		public PropLayoutDescription (PropLayoutDescription desc)
		{
			id = desc.id;
			is_map_prop = desc.is_map_prop;
			asset_id = desc.asset_id;
			asset_name = desc.asset_name;
			layout = new StageGridLayout ((float)desc.layout.x, (float)desc.layout.y, new Orientation(desc.layout.ori._angle));
		}
		public PropLayoutDescription (int id, bool is_map_prop, string asset_name, float x, float y, Orientation ori)
		{
			this.id = id;
			this.is_map_prop = is_map_prop;
			// asset_id joins the name and id with an underscore; for example, name tree and id 4
			// give tree_4.
			this.asset_id = asset_name+"_"+id;
			this.asset_name = asset_name;
			this.layout = new StageGridLayout (x, y, new Orientation (ori._angle));
		}
	}
	
	[System.Serializable]
	public class StageGridLayout
	{
		public double x;
		public double y;
		public Orientation ori;
		
		public StageGridLayout(){}

		public StageGridLayout(float x, float y, Orientation ori)
		{
			this.x = x;
			this.y = y;
			this.ori = ori;
		}

		public StageGridLayout(StageGridLayout src)
		{
			this.x = src.x;
			this.y = src.y;
			this.ori = new Orientation (src.ori._angle);
		}

		public Vector2 ToVector2()
		{
			return new Vector2 ((float)this.x, (float)this.y);
		}
		
		public Vector3 ToVector3()
		{
			// Grid y maps to world z, and world y is fixed at 0.
			return new Vector3 ((float)this.x, 0, (float)this.y);
		}
	}
	
	[System.Serializable]
	public class AreaDescription
	{
		public int id;
		public IntRect rect;
		public AreaDescription (){}
	}
	
	[System.Serializable]
	public class IntRect
	{
		public int x;
		public int y;
		public int w;
		public int h;
		
		public IntRect (){}
		
		public IntRect (int x, int y, int w, int h)
		{
			this.x = x;
			this.y = y;
			this.w = w;
			this.h = h;
		}

		public IntRect (UnityEngine.Rect rect)
		{
			this.x = (int)rect.x;
			this.y = (int)rect.y;
			this.w = (int)rect.width;
			this.h = (int)rect.height;
		}
		
		/// <summary>
		/// 座標が中に入っているか
		/// </summary>
		/// <param name="vec">座標</param>
		public bool Contain(Vector2 vec)
		{
			return Contain((int)vec.x, (int)vec.y);
		}
		
		/// <summary>
		/// 座標が中に入っているか
		/// </summary>
		/// <param name="x">X</param>
		/// <param name="y">Y</param>
		public bool Contain(float x, float y)
		{
			return Contain((int)x, (int)y);
		}
		
		/// <summary>
		/// 座標が中に入っているか
		/// </summary>
		/// <param name="x">X</param>
		/// <param name="y">Y</param>
		public bool Contain(int x, int y)
		{
			// Half-open test: with x=2, y=3, w=4, h=5 it accepts x from 2 through 5 and y from 3
			// through 7. The float overloads cast to int, which truncates toward zero, so -0.5 is
			// tested as 0.
			if (this.x <= x && x < this.x + this.w
				&& this.y <= y && y < this.y + this.h)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// 座標がRectの端に入っているか
		/// </summary>
		/// <param name="vec">座標</param>
		public bool Edged(Vector2 vec)
		{
			return Edged((int)vec.x, (int)vec.y);
		}
		
		/// <summary>
		/// 座標がRectの端に入っているか
		/// </summary>
		/// <param name="x">X</param>
		/// <param name="y">Y</param>
		public bool Edged(float x, float y)
		{
			return Edged((int)x, (int)y);
		}
		
		/// <summary>
		/// 座標がRectの端に入っているか
		/// </summary>
		/// <param name="x">X</param>
		/// <param name="y">Y</param>
		public bool Edged(int x, int y)
		{
			// Checks only whether either coordinate lies on a border column or row, not whether
			// the point is inside. With x=2, y=3, w=4, h=5, any point with x of 2 or 5, or y of 3
			// or 7, returns true, including (2, 100).
			if (this.x == x || x == this.x + w - 1 || 
				this.y == y || y == this.y + h - 1)
			{
				return true;
			}
			return false;
		}
		
		public Rect ToRect()
		{
			return new Rect (this.x, this.y, this.w, this.h);
		}
		
		public Vector2 Pos()
		{
			return new Vector2 ((float)this.x, (float)this.y);
		}
		
		#region implemented abstract members of object
		public override string ToString ()
		{
			return string.Format ("[IntRect: {0},{1},{2},{3}]", x,y,w,h);
		}
		#endregion
	}
	
	[System.Serializable]
	public class BattleDescription
	{
        public int id;
		public IntRect rect;
		public int[] cells;
		
		public List<StageGridLayout> playerPositionList;
		public List<EnemyLayout> enemyList;
		
		public BattleDescription()
		{
			playerPositionList = new List<StageGridLayout>();
			enemyList = new List<EnemyLayout>();
		}

		/// <summary>
		/// Returns the positions in enemyList of the first entry for each distinct enemy.index, in
		/// list order. For example, enemy indexes 3, 1, 3, 2 give 0, 1, 3, and an empty enemyList
		/// gives an empty list.
		/// </summary>
		public List<int> excluciveIndexOfIndexList
		{
			get
			{
				List<int> map = new List<int>();
				List<int> excluciveIndexOfIndex = new List<int>();
				
				for(int i=0; i<enemyList.Count; ++i)
				{
					if(map.Contains(enemyList[i].enemy.index))
					{
						continue;
					}
					
					excluciveIndexOfIndex.Add(i);
					map.Add(enemyList[i].enemy.index);
				}
				
				return excluciveIndexOfIndex;
			}
		}
	}
	
	[System.Serializable]
	public class EnemyLayout
	{
	    public int id;
		public Master.Entity.Enemy enemy;
		
		public StageGridLayout layout;
		
		public EnemyLayout()
		{
			enemy = new Master.Entity.Enemy();
			layout = new StageGridLayout ();
		}
		
		/// <summary>
		/// Builds a level 1 enemy with rate 100 and looks up its Unit from the master units by
		/// unit_id.
		/// </summary>
		public EnemyLayout(int index, int unit_id)
		{
			enemy = new Master.Entity.Enemy();
			enemy.index = index;
			enemy.unit_id = unit_id;
			enemy.level = 1;
			enemy.rate = 100;	
			enemy.Unit = Master.Units.GetById(unit_id);
		}
	}	
}
