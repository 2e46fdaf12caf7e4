/*
 * Defines one CSV row of cell master data, with an id and a move cost, and the table that holds
 * those rows. GetColumnByID scans the rows in order and returns the first match, or null when no
 * row has that id.
 */
using Engine.Utility;

#pragma warning disable

namespace Game.Battle.Master
{
    public class BattleMapCellMasterColumn : CSVRow
    {
        public int id { get; set; }
        public int moveCost { get; set; }
        
#pragma warning restore
        public BattleMapCellMasterColumn()
        {
        }
    }
    
    // Generate from CSV

    public class BattleMapCellMaster : CSVReadable<BattleMapCellMasterColumn>
    {
        public BattleMapCellMasterColumn GetColumnByID(int ID)
        {
            foreach (var battleMapCellMasterColumn in rowList)
            {
                if (battleMapCellMasterColumn.id == ID)
                    return battleMapCellMasterColumn;
            }

            return null;
        }
    }
}
