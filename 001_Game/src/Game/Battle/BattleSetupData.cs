/*
 * Per-stage holder for battle inputs, meaning server units, rewards, map description and
 * placement, and for the range renderers built from them. RegistResource must run before
 * SetupRenderer, which also needs mapCellDesc. It makes private copies of the movement and area
 * materials. SetupRenderer then builds each renderer from a quad pool and a per-cell delegate,
 * where -1 means the cell is not drawn and other values choose a material or type. Destroy
 * releases only the material copies made in RegistResource.
 */
using Engine.Utility;
using Game.Battle.Battler;
using Game.Battle.Controller;
using Game.Battle.Map;
using Game.Battle.Map.Path;
using Game.Battle.Skill;
using Game.Battle.Utility;
using Game.Model;
using Game.Quest;
using UnityEngine;
using System.Collections.Generic;

namespace Game.Battle
{
	public class BattleSetupData
	{
		public bool hasCleared;
		public QuestHistoryDescriptor history;
		public global::Network.Api.BattleUnit[] units;
		public global::Network.Api.BattleUnit[] enemies;
		public global::Network.Api.RewardItem[] drop_table;
		public List<Game.Model.AreaDescription> areaList;
		public BattleRoom room;
		public BattleInitializeData initializeData;
		/// <summary>
		/// Forwards to initializeData, which must be set before this is read.
		/// </summary>
		public BattlePlayer.PlayMode playMode { get { return initializeData.playMode; } }
		public BattleMapCellDescription mapCellDesc;
		public BattlerPlacementData placementData;
		public Engine.Platforms.Unity.CrossPlatformInput.IVirtualPad virtualPad;
		public Game.Scene.Battle.BattleView battleMenu;
		public MapRangeRenderer gridRenderer;
		public MovementRangeRenderer movementRangeRenderer;
		public MapRangeRenderer activeSkillRangeRenderer;
		public AutoSkillRangeRenderer[] autoSkillRangeRenderers;
		public PlayerMarker playerMarkerController;
		public MapRangeRenderer warningRangeRenderer;
		public AreaRenderer areaRenderer;
		public BattleDebugUtility debugUtil;

		/// <summary>
		/// Set by RegistResource. Apart from the two arrays copied there, these are shared with the
		/// caller.
		/// </summary>
		private Material _cellMaterial;
		private Material _gridMaterial;
		private Material[] _activeSkillMaterials;
		private Material[] _autoSkillMaterials;
		private Material[] _movementAreaMaterials;
		private Material[] _outlineBuffMaterials;
		private Material[] _outlineDebuffMaterials;
		private Material[] _warningMaterials;
		private Material[] _areaMaterials;
		private GameObject _playerMarker;
		private AnimationCurve _playerMarkerCurve;

		public void RegistResource(
			Material cellMaterial, Material gridMaterial,
			Material[] activeSkillMaterials, Material[] autoSkillMaterials,
			Material[] movementAreaMaterials,
			Material[] outlineBuffMaterials, Material[] outlineDebuffMaterials,
			Material[] warningMaterials, Material[] areaMaterials,
			GameObject playerMarker, AnimationCurve playerMarkerCurve)
		{
			_cellMaterial = cellMaterial;
			_gridMaterial = gridMaterial;
			_activeSkillMaterials = activeSkillMaterials;
			_autoSkillMaterials = autoSkillMaterials;
			// Only element 0 of the movement materials is used and copied. The other arrays are
			// kept as given and shared.
			_movementAreaMaterials = (Material[])movementAreaMaterials.Clone();
			_outlineBuffMaterials = outlineBuffMaterials;
			_outlineDebuffMaterials = outlineDebuffMaterials;
			_warningMaterials = warningMaterials;
			_areaMaterials = (Material[])areaMaterials.Clone();
			_playerMarker = playerMarker;
			_playerMarkerCurve = playerMarkerCurve;

			// マテリアルを複製しておく (into copies of the arrays: the scene's own arrays keep its materials for its next battle)
			_movementAreaMaterials[0] = Object.Instantiate(_movementAreaMaterials[0]);
			for (int i=0; i < _areaMaterials.Length; ++i)
				_areaMaterials[i] = Object.Instantiate(_areaMaterials[i]);
		}

		/// <summary>
		/// Pool sizes follow the map for the grid, active-skill and warning renderers: a 20 by 15
		/// map gives 300 quads each. The movement and auto-skill pools use 800 quads and the area
		/// pool uses 100.
		/// </summary>
		public void SetupRenderer()
		{
			gridRenderer = new MapRangeRenderer(
				new GameObjectPool(mapCellDesc.width * mapCellDesc.height, () =>
				{
					var obj = GameObject.CreatePrimitive(PrimitiveType.Quad);
					// Removing the collider keeps the quads out of physics and raycasts. The X
					// rotation of 90 lays each quad flat on the XZ ground plane.
					Object.Destroy(obj.GetComponent<Collider>());
					obj.transform.localRotation = Quaternion.Euler(90, 0, 0);
					obj.GetComponent<Renderer>().material = _gridMaterial;
					return obj;
				}), mapCellDesc.offset, 1.0f, mapCellDesc.width, mapCellDesc.height,
				delegate (BattleInstance bi, IBattler battler, IntVector2 vec, object[] args)
				{
					// Every cell returns 0, so the whole grid is drawn with the one grid material.
					return 0;
				});

			movementRangeRenderer = new MovementRangeRenderer(
				new GameObjectPool(800, () =>
				{
					var obj = GameObject.CreatePrimitive(PrimitiveType.Quad);
					Object.Destroy(obj.GetComponent<Collider>());
					obj.transform.localRotation = Quaternion.Euler(90, 0, 0);
					obj.GetComponent<Renderer>().material = _movementAreaMaterials[0];
					return obj;
				}), mapCellDesc.offset, 1.0f, mapCellDesc.width, mapCellDesc.height,
				delegate (BattleInstance bi, IBattler battler, IntVector2 vec, object[] args)
				{
					// A cell is drawn if, for any point of the battler's own area, the offset from
					// that point lies inside the movement range. For area points (0,0) and (1,0)
					// and cell (5,3), the offsets (5,3) and (4,3) are tested.
					if (bi.movementRange == null || !battler.canShowFooterAndTimeline)
						return -1;

					int result = -1;
					foreach (var p in battler.controller.ownArea.points)
					{
						if (bi.movementRange.CheckRange(battler.moveType, vec.x - p.x, vec.y - p.y, true))
						{
							result = 0;
							break;
						}
					}
					return result;
				});
			movementRangeRenderer.material = _movementAreaMaterials[0];

			// There is one renderer per auto-skill slot, so a slot index used with these renderers
			// must stay below 4.
			autoSkillRangeRenderers = new AutoSkillRangeRenderer[4];
			for (int i=0; i < autoSkillRangeRenderers.Length; ++i)
			{
				autoSkillRangeRenderers[i] = new AutoSkillRangeRenderer(
					new GameObjectPool(800, () =>
					{
						var obj = GameObject.CreatePrimitive(PrimitiveType.Quad);
						Object.Destroy(obj.GetComponent<Collider>());
						obj.transform.localRotation = Quaternion.Euler(90, 0, 0);
						return obj;
					}), mapCellDesc.offset, 1.0f,
					_outlineBuffMaterials, _outlineDebuffMaterials);
			}

			activeSkillRangeRenderer = new MapRangeRenderer(
				new GameObjectPool(mapCellDesc.width * mapCellDesc.height, () =>
				{
					var obj = GameObject.CreatePrimitive(PrimitiveType.Quad);
					Object.Destroy(obj.GetComponent<Collider>());
					obj.transform.localRotation = Quaternion.Euler(90, 0, 0);
					return obj;
				}, (obj, args) =>
				{
					// The pool's second callback picks the quad's material by the integer in its
					// first argument.
					obj.GetComponent<Renderer>().material = _activeSkillMaterials[(int)args[0]];
				}), mapCellDesc.offset, 1.0f, mapCellDesc.width, mapCellDesc.height,
				delegate (BattleInstance bi, IBattler battler, IntVector2 vec, object[] args)
				{
					// Nothing is drawn during another party's turn when a ruler exists, or on
					// cells that are missing or that nobody can pass.
					if (bi.player.ruler != null && !bi.player.ruler.isMyPartyTurn)
						return -1;

					Cell cell = bi.mapInstance.GetCellSafe(vec.x, vec.y);
					if (cell == null || cell.canNotPassAnyone())
						return -1;

					// args[i] enables slot i, and missing entries count as off. For args (false,
					// true), slot 0 is skipped and slot 1 is tested. The first enabled, usable,
					// in-range skill decides: 0 for slot 0, or else the skill target's color.
					for (int i = 0; i < battler.activeSkills.Length; ++i)
					{
						bool apply = false;
						if (i < args.Length)
						{
							apply = (bool)args[i];
						}

						if (!apply)
							continue;

						if (!battler.property.combatParameters.CanUseActiveSkill(i))
							continue;

						BattleActiveSkill skill = battler.activeSkills[i];
						if (skill.range.CheckInRange(battler.controller.cellPos, vec.x, vec.y))
						{
							if (i == 0)
							{
								return 0;
							}
							else
							{
								return skill.target.color;
							}
						}
					}

					return -1;
				}, delegate (BattleInstance bi, IBattler battler, GameObject go, int type)
				{
					// Turns the quad to the battler's facing, corrected by angleOffset, and resets
					// its scale.
					var angle = BattleCharacterController.angleTable[(int)battler.controller.currentDir];
					go.transform.localRotation = Quaternion.Euler(90.0f, angle - BattleCharacterController.angleOffset, 0.0f);
					go.transform.localScale = Vector3.one;
				});

			warningRangeRenderer = new MapRangeRenderer(
				new GameObjectPool(mapCellDesc.width * mapCellDesc.height, () =>
				{
					var obj = GameObject.CreatePrimitive(PrimitiveType.Quad);
					Object.Destroy(obj.GetComponent<Collider>());
					obj.transform.localRotation = Quaternion.Euler(90, 0, 0);
					return obj;
				}, (obj, args) =>
				{
					obj.GetComponent<Renderer>().material = _warningMaterials[(int)args[0]];
				}), mapCellDesc.offset, 1.0f, mapCellDesc.width, mapCellDesc.height,
				delegate (BattleInstance bi, IBattler battler, IntVector2 vec, object[] args)
				{
					var cell = bi.mapInstance.cells[vec.x, vec.y];
					// Marks only cells whose IsWarning(-1) is true.
					return cell.IsWarning(-1) ? 0: -1;
				}, delegate (BattleInstance bi, IBattler battler, GameObject go, int type)
				{
					go.transform.localScale = UnityEngine.Vector3.one;
				});

			// エリア
			areaRenderer = new AreaRenderer(
				new GameObjectPool(100, () =>
				{
					var obj = GameObject.CreatePrimitive(PrimitiveType.Quad);
					Object.Destroy(obj.GetComponent<Collider>());
					obj.transform.localRotation = Quaternion.Euler(90, 0, 0);
					obj.layer = 18;
					return obj;
				}), mapCellDesc.offset, 1.0f, mapCellDesc.width, mapCellDesc.height,
				delegate (BattleInstance bi, IBattler battler, IntVector2 vec, object[] args)
				{
					// The lambda reads the areaRenderer field when it runs, so the renderer it
					// calls exists by then.
					return areaRenderer.GetMaterialIndex(vec);
				},
				delegate (BattleInstance bi, IBattler battler, GameObject go, int matId)
				{
					// matId indexes the instantiated copies, so changes to these materials leave
					// the caller's originals untouched.
					go.GetComponent<Renderer>().material = _areaMaterials[matId];
				});
			areaRenderer.materials = _areaMaterials;

			// プレイヤ、Enemyを現しているマーカー
			playerMarkerController = new PlayerMarker(_playerMarker, _playerMarkerCurve);

			// デバッグ用
			debugUtil = new BattleDebugUtility(_cellMaterial);
		}

		/// <summary>
		/// Destroys only the copies made in RegistResource. Shared materials are left to their
		/// owner.
		/// </summary>
		public void Destroy()
		{
			Object.Destroy(_movementAreaMaterials[0]);
			foreach (var m in _areaMaterials)
			{
				Object.Destroy(m);
			}
		}

	}
}
