/*
 * Tutorial page table. GetByKey collects the rows whose key matches exactly and returns them
 * ordered by each row's index through ListExtension.Sort.
 */
using System.Collections.Generic;
using Engine.Utility;

namespace Game.MasterLegacy {
	public class FirstViewTutorialMaster : CSVReadable<FirstViewTutorialMasterRow>  {

		public FirstViewTutorialMaster() {

		}

		public override void Parse(string csvText) {
			// Only forwards to the base parser.
			base.Parse( csvText );
		}

		/// <summary>
		/// キーでの絞り込み
		/// </summary>
		public List<FirstViewTutorialMasterRow>		GetByKey( string key ) {
			var list = new List<FirstViewTutorialMasterRow>();
			foreach( var obj in rowList ) {

				if( key == obj.key )
					list.Add( obj );
			}

			// インデックスでソートしておく。
			return ListExtension.Sort( list, true, 
				( obj ) => { return obj.index; }
			);
		}
	}
}
