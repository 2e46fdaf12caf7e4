/*
 * Loads four CSV master tables as text assets through the shared AssetPool and keeps each parsed
 * table in a property with a private setter. Each load callback creates its master object and
 * parses the asset text into it. The coroutine then polls the returned load states once per frame
 * and ends only when every one reports progress of 1 or more. Callers must run LoadMasters to
 * completion before reading the properties, which stay null until their callback has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity.Asset;

namespace Game.MasterLegacy{
	/// <summary>
	/// ゲームのマスターデータを一括保持するクラス
	/// </summary>
	public class MasterHolder : Engine.Common.Singleton<MasterHolder>
	{
		/// <summary>
		/// Read from AssetPool.instance once, when the singleton is created, and reused for every
		/// load.
		/// </summary>
		AssetPool ap = Engine.Platforms.Unity.Asset.AssetPool.instance;

		/// <summary>
		/// Private, so code outside the class cannot create its own MasterHolder.
		/// </summary>
		private MasterHolder()
		{
		}
		
		/// <summary>
		/// CSVから各テーブルを読み込む
		/// </summary>
		public IEnumerator LoadMasters()
		{
			string basePath				= string.Empty;

			// Each Load call returns a state object, and the wait loop below reads its progress.
			List<Engine.Common.IAssetLoadState> loadState = new List<Engine.Common.IAssetLoadState>();
			
			loadState.Add(ap.Load(basePath + "master_picture_size", asset => {
				var a = (asset.asset as TextAsset);
				pictureSizeMaster = new PictureSizeMaster();
				pictureSizeMaster.Parse(a.text);
			} ));
			
			loadState.Add(
				ap.Load(basePath + "master_floor_attributes", (asset) => 
				{
					var	assetFloorAttributes	= (asset.asset as TextAsset);

					// The master is assigned even when the asset is not a TextAsset, so the
					// property is non-null and only Parse is skipped.
					floorAttributes	= new FloorAttributes();
					if( null != assetFloorAttributes )
					{
						floorAttributes.Parse( assetFloorAttributes.text );
					}
				} )
			);
			
			loadState.Add(ap.Load(basePath + "master_motion_loopoffset_master", asset => {
				var a = (asset.asset as TextAsset);
				motionLoopOffset	= new MotionLoopOffsetMaster();
				if( null != a )
				{
					motionLoopOffset.Parse(a.text);
				}
			} ));
			
			loadState.Add(ap.Load(basePath + "master_first_view_tutorial", asset => {
				var a = (asset.asset as TextAsset);
				firstViewTutorial	= new FirstViewTutorialMaster();
				if( null != a )
				{
					firstViewTutorial.Parse(a.text);
				}
			} ));
			
			while(true)
			{
				// Yields before the first check, so at least one frame always passes even if every
				// load finished at once.
				yield return null;
				bool done = true;
				for(int i = 0; i < loadState.Count; i++)
				{
					// One unfinished state is enough to wait another frame, so the scan stops
					// early.
					if(loadState[i].progress < 1)
					{
						done = false;
						break;
					}
				}
				if(done){
					break;
				}
			}
		}
		
		/// <summary> 絵サイズのマスター </summary>
		public PictureSizeMaster pictureSizeMaster  { get; private set; }
		/// <summary> フロア属性 </summary>
		public FloorAttributes  floorAttributes   { get; private set; }
		public MotionLoopOffsetMaster motionLoopOffset{ get; private set; }
		public FirstViewTutorialMaster firstViewTutorial { get; private set; }
	}
}
