/*
 * Shows a tooltip for one unit skill, either active or auto. Each Initialize overload fills the
 * name and description labels, builds the skill's area as a range around the origin, and passes it
 * to Draw with a color chosen from the skill target. Draw walks a rectangle of grid cells and
 * calls Pointing for each one; Pointing takes a sprite from the _cellsCache pool, cloning _gridSrc
 * under _grid when the pool is empty, and records it in _cells. Hide puts every drawn cell back
 * into the pool and deactivates the view. Awake creates both queues, so it must run before any
 * Initialize call.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Game.Battle.Controller;
using Game.Battle.Skill;
using Game.Battle.Utility;
using Master;
using Master.Entity;
using UnityEngine;

namespace Game.Scene.Chara
{
    public class UnitSkillTooltipView : MonoBehaviour
    {
        [SerializeField]
        UILabel _name;
        [SerializeField]
        UILabel _desc;
        [SerializeField]
        Transform _grid;
        [SerializeField]
        UISprite _gridSrc;

        /// <summary>
        /// Cells currently on screen; only Hide drains this queue back into _cellsCache.
        /// </summary>
        Queue<UISprite> _cells;
        Queue<UISprite> _cellsCache;

        static Color attackCol = new Color(0.807843137254902f, 0.14117647058823529f, 0.0f);
        static Color healCol = new Color(0.17647058823529413f, 0.7568627450980392f, 0.32549019607843144f);
        static Color fieldCol = new Color(0.9254901960784314f, 0.8313725490196079f, 0.5176470588235294f);

        void Awake()
        {
            _cells = new Queue<UISprite>();
            _cellsCache = new Queue<UISprite>();
        }

        public void Initialize(UnitActiveSkill active_skill)
        {
            gameObject.SetActive(true);

            _name.text = active_skill.name;
            _desc.text = active_skill.description;

            var area = UnitActiveSkillsMasterProxy.GetArea(active_skill);
            // The range is built at IntVector2.zero, so its points are offsets from the unit, and
            // Draw paints them around the white origin cell.
            IRangeSource range = BattleRangeCreator.CreateRange((BattleRangeCreator.RangeType)area.id, IntVector2.zero, 0, active_skill.area_edgeonly, active_skill.area_volume);

            var target = UnitSkillTargets.GetById(active_skill.target);
            // A target whose color field is 1 paints range cells with attackCol; any other value
            // uses healCol.
            Draw(range, target.color == 1 ? attackCol : healCol);
        }

        public void Initialize(UnitAutoSkill auto_skill)
        {
            gameObject.SetActive(true);

            _name.text = auto_skill.name;
            _desc.text = auto_skill.description;

            var area = Engine.Common.Singleton<UnitAutoSkillsMasterProxy>.instance.GetArea(auto_skill);
            // Auto skills always build their range with the edge-only flag set to false.
            IRangeSource range = BattleRangeCreator.CreateRange((BattleRangeCreator.RangeType)area.id, IntVector2.zero, 0, false, auto_skill.area_volume);

            var target = UnitSkillTargets.GetById(auto_skill.target);
            Draw(range, target.color == 1 ? attackCol : healCol);
        }

        public void Hide(InteractionView obj)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            while (0 < _cells.Count)
            {
                _cells.Peek().SetActive(false);
                _cellsCache.Enqueue(_cells.Dequeue());
            }

            gameObject.SetActive(false);
        }

        void Draw(IRangeSource range, Color point_col)
        {
            // The grid always covers at least -2..2 on both axes, grows to include every range
            // point, and then gains one cell of margin; points all inside -2..2 give -3..3, a 7 by
            // 7 grid of 49 cells.
            int x_min = -2;
            int x_max = 2;
            int y_min = -2;
            int y_max = 2;

            foreach (var point in range.points)
            {
                x_min = Mathf.Min(x_min, point.x);
                x_max = Mathf.Max(x_max, point.x);
                y_min = Mathf.Min(y_min, point.y);
                y_max = Mathf.Max(y_max, point.y);
            }

            x_min--;
            x_max++;
            y_min--;
            y_max++;

            // Cells sit 22 units apart, so (y_min + y_max) * 11 is the grid's vertical centre, and
            // subtracting it centres the grid; y from -3 to 5 gives 22, which shifts every cell
            // down by one cell. Only y is centred.
            float vert_ofs = (y_min + y_max) * 11;

            List<IntVector2> points = new List<IntVector2>(range.points);

            for (int x = x_min; x <= x_max; ++x)
            {
                for (int y = y_min; y <= y_max; ++y)
                {
                    // The origin cell is always white, even when the range contains (0, 0).
                    if (x == 0 && y == 0)
                    {
                        Pointing(x, y, Color.white, vert_ofs);
                    }
                    else if (0 <= points.FindIndex(obj => { return obj.x == x && obj.y == y; }))
                    {
                        Pointing(x, y, point_col, vert_ofs);
                    }
                    else
                    {
                        Pointing(x, y, fieldCol, vert_ofs);
                    }
                }
            }
        }

        void Pointing(int x, int y, Color col, float vert_ofs)
        {
            UISprite cell;
            // When the pool is empty, a fresh clone is parented under _grid and enqueued, so the
            // dequeue below always has a cell to return.
            if (_cellsCache.Count == 0)
            {
                cell = UISprite.Instantiate(_gridSrc);
                cell.transform.ResetTo(_grid);

                _cellsCache.Enqueue(cell);
            }

            cell = _cellsCache.Dequeue();

            cell.gameObject.SetActive(true);
            cell.transform.localPosition = new Vector3(x, y, 0) * 22 - Vector3.up * vert_ofs;
            cell.color = col;

            _cells.Enqueue(cell);
        }
    }
}
