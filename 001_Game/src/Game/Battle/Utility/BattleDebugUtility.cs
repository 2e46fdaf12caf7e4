// Debug view of the map cells: a quad per cell colored by the cell property the debug menu picks.
using Game.Battle.Map;
using UnityEngine;

namespace Game.Battle.Utility
{
	public class BattleDebugUtility
	{
		/// <summary>
		/// Terminate has no case in IsOn, so it shows no cell.
		/// </summary>
		public enum CellColorStatus
		{
			None,
			Movement,
			ActiveSkillShootableArea,
			Object,
			BanLeap,
			ZoC,
			Warning,
			Terminate,
		}

		private Material _cellMaterial;
		private GameObject[,] _cells;

		public CellColorStatus cellColorStatus;

		public BattleDebugUtility(Material cellMaterial)
		{
			_cellMaterial = cellMaterial;
		}

		public bool showCell { get { return cellColorStatus != CellColorStatus.None; } }

		public void InitCellObject(BattleInstance bi)
		{
			// Quads from an earlier map are destroyed first, so a re-init leaves none behind.
			Destroy();
			var cells = bi.mapInstance.cells;
			_cells = new GameObject[cells.GetLength(0), cells.GetLength(1)];
			for (int x = 0; x < cells.GetLength(0); ++x)
			{
				for (int y = 0; y < cells.GetLength(1); ++y)
				{
					var go = GameObject.CreatePrimitive(PrimitiveType.Quad);
					go.name = "DebugCell";
					go.transform.position = bi.mapInstance.CalculateMapIndexToPosition(new IntVector2(x, y));
					// Turned 90 degrees about X so the quad lies flat on the map.
					go.transform.localRotation = Quaternion.Euler(90, 0, 0);
					var renderer = go.GetComponent<Renderer>();
					if (renderer != null && _cellMaterial != null)
						renderer.material = new Material(_cellMaterial);
					// Hidden until UpdateCellColor shows it.
					go.SetActive(false);
					_cells[x, y] = go;
				}
			}
		}

		public void ClearMapColor()
		{
			if (_cells == null)
				return;
			foreach (var go in _cells)
				go.SetActive(false);
		}

		public void UpdateCellColor(BattleInstance bi)
		{
			if (_cells == null)
				return;
			var cells = bi.mapInstance.cells;
			// Loops over the size of _cells, so the map must be the size it had at InitCellObject.
			for (int x = 0; x < _cells.GetLength(0); ++x)
			{
				for (int y = 0; y < _cells.GetLength(1); ++y)
				{
					bool on = IsOn(cells[x, y]);
					_cells[x, y].SetActive(showCell && on);
					var renderer = _cells[x, y].GetComponent<Renderer>();
					// Cells that are off are hidden, not recolored; every shown cell is red.
					if (on && renderer != null && renderer.material != null)
						renderer.material.color = Color.red;
				}
			}
		}

		private bool IsOn(Cell cell)
		{
			switch (cellColorStatus)
			{
				case CellColorStatus.Movement: return cell.canPassByWalk;
				case CellColorStatus.ActiveSkillShootableArea: return cell.IsActiveSkillShootableArea(0);
				case CellColorStatus.Object: return cell.canNotPassAnyone();
				case CellColorStatus.BanLeap: return cell.banLeap(-1);
				case CellColorStatus.ZoC: return cell.isInZoC;
				case CellColorStatus.Warning: return cell.IsWarning(-1);
			}
			return false;
		}

		public void Update(BattleInstance bi)
		{
			// Nothing is updated while the status is None; ClearMapColor hides the quads.
			if (showCell)
				UpdateCellColor(bi);
		}

		public void Destroy()
		{
			if (_cells == null)
				return;
			foreach (var go in _cells)
				Object.Destroy(go);
			_cells = null;
		}
	}
}
