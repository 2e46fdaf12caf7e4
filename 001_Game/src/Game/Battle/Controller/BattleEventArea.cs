/*
 * Answers questions about numbered map areas for battle events. Each area rectangle is shifted by
 * the map offset into cell coordinates, and the result is used to test whether a cell lies inside,
 * pick a random cell, add or remove area highlights, and find the free cell nearest to a battler.
 * Every public method first finds the area with a linear search by id.
 */
using Game.Battle.Battler;
using Game.Battle.Map;
using Game.Battle.Utility;
using Game.Model;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Battle.Controller
{
    public class BattleEventArea
    {
        private BattleMapCellDescription _mapDesc;
        private List<AreaDescription> _areaList;

        /// <summary>
        /// The map offset's x and z, truncated to int and subtracted from each area's origin.
        /// </summary>
        private IntVector2 _offset;

        public BattleEventArea(BattleMapCellDescription desc, List<AreaDescription> areas)
        {
            _mapDesc = desc;
            _areaList = areas;

            _offset = new IntVector2((int)_mapDesc.offset.x, (int)_mapDesc.offset.z);
        }

        /// <summary>
        /// Returns the first area with a matching id. An unknown id logs an error and returns null.
        /// </summary>
        private AreaDescription GetArea(int id)
        {
            foreach (AreaDescription area in _areaList)
            {
                if (area.id == id)
                {
                    return area;
                }
            }

            Debug.LogError("エリア" + id + "が見つかりません");
            return null;
        }

        /// <summary>
        /// Example: an area origin of (10,4) with a map offset of (2,1) gives the cell origin
        /// (8,3).
        /// </summary>
        private IntVector2 ConvertLocalArea(AreaDescription area)
        {
            return new IntVector2(area.rect.x - _offset.x, area.rect.y - _offset.y);
        }

        /// <summary>
        /// Example: with cell origin (8,3) and width 3, pos.x 10 gives x = 2, which is inside;
        /// pos.x 11 gives 3, which is outside. This gives the same result as IsIn.
        /// </summary>
        public bool CheckArea(int id, IntVector2 pos)
        {
            AreaDescription area = GetArea(id);
            IntVector2 offset = ConvertLocalArea(area);

            int x = pos.x - offset.x;
            int y = pos.y - offset.y;

            if (0 <= x && x < area.rect.w && 0 <= y && y < area.rect.h)
            {
                return true;
            }

            return false;
        }

        public IntVector2 GetRandomAreaPosition(int areaId)
        {
            AreaDescription area = GetArea(areaId);

            IntVector2 offset = ConvertLocalArea(area);

            // The integer Random.Range excludes its maximum, so a width of 3 at origin 8 yields 8,
            // 9 or 10.
            return new IntVector2(UnityEngine.Random.Range(0, area.rect.w) + offset.x, UnityEngine.Random.Range(0, area.rect.h) + offset.y);
        }

        public bool IsIn(int areaId, IntVector2 pos)
        {
            AreaDescription area = GetArea(areaId);
            IntVector2 offset = ConvertLocalArea(area);

            return offset.x <= pos.x && pos.x < offset.x + area.rect.w && offset.y <= pos.y && pos.y < offset.y + area.rect.h;
        }

        public void Show(BattleInstance bi, int areaId, AreaRenderer.AreaType type)
        {
            AreaDescription area = GetArea(areaId);

            IntVector2 offset = ConvertLocalArea(area);
            for (int y = offset.y; y < offset.y + area.rect.h; ++y)
            {
                for (int x = offset.x; x < offset.x + area.rect.w; ++x)
                {
                    // Each cell of the rectangle is registered with the highlight type, and
                    // ShowArea then redraws them.
                    bi.player.setup.areaRenderer.AddDesc(new IntVector2(x, y), type);
                }
            }

            bi.visualizer.ShowArea();
        }

        public void Hide(BattleInstance bi, int areaId)
        {
            AreaDescription area = GetArea(areaId);

            IntVector2 offset = ConvertLocalArea(area);
            for (int y = offset.y; y < offset.y + area.rect.h; ++y)
            {
                for (int x = offset.x; x < offset.x + area.rect.w; ++x)
                {
                    bi.player.setup.areaRenderer.RemoveDesc(new IntVector2(x, y));
                }
            }

            // ShowArea is also called after removal so that the cleared cells are redrawn.
            bi.visualizer.ShowArea();
        }

        /// <summary>
        /// Returns the cell in the area that is closest to the source by Manhattan distance and is
        /// not blocked for its move type. Cells are scanned row by row, and the strict comparison
        /// keeps the first cell found on a tie. If every cell is blocked, the result is
        /// IntVector2.zero.
        /// </summary>
        public IntVector2 FindNearestPoint(BattleInstance bi, IBattler source, int areaId)
        {
            AreaDescription area = GetArea(areaId);

            IntVector2 offset = ConvertLocalArea(area);

            Cell[,] cells = bi.mapInstance.cells;

            IntVector2 nearestPos = IntVector2.zero;
            int nearestLen = int.MaxValue;
            for (int y = offset.y; y < offset.y + area.rect.h; ++y)
            {
                for (int x = offset.x; x < offset.x + area.rect.w; ++x)
                {
                    // The cells array is indexed [x, y].
                    Cell cell = cells[x, y];
                    if (cell.IsObjectOn(source.moveType) == true)
                    {
                        continue;
                    }

                    int len = Mathf.Abs(x - source.controller.cellPos.x) + Mathf.Abs(y - source.controller.cellPos.y);
                    if (len < nearestLen)
                    {
                        nearestPos.x = x;
                        nearestPos.y = y;
                        nearestLen = len;
                    }
                }
            }

            return nearestPos;
        }
    }

}
