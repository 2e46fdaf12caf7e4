/*
 * Builds one character's row of equipment mastery results. For every slot type it clones the
 * template cell into the weapon, protector or accessory grid and fills the clone from the result
 * proxy's equipment map and its before and after mastery maps. It then hides the template and lays
 * out the grids again. Play starts the tweens of all slot cells together at time 0 in one sequence
 * and returns that sequence.
 */
using DG.Tweening;
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.UI;
using Network.Api;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.QuestResult
{
	public class EquipmentMasteryResultCell : ContentsView {
		[SerializeField] private UILabel	_name;
		[SerializeField] private UIGrid		_containerWeapon;
		[SerializeField] private UIGrid		_containerProtector;
		[SerializeField] private UIGrid		_containerAccessory;
		[SerializeField] private EquipmentMasteryCell _cell;

		private List<EquipmentMasteryCell> _cellList = new List<EquipmentMasteryCell>();

		void Start () {
		}

		public void Init( EquipmentMasteryResultProxy resultProxy ) {
			if( resultProxy == null ) {
				return;
			}
			if( _name != null ) {
				_name.text = resultProxy.character.name;
			}
			var equipment	= resultProxy.GetEquipment();
			var before		= resultProxy.GetBeforeEquipmentMastery();
			var after		= resultProxy.GetAfterEquipmentMastery();
			// Enum.GetValues walks every slot type, so a cell is created and listed even when the
			// slot is empty or has no mastery data.
			foreach( EquipmentSlotType type in Enum.GetValues( typeof( EquipmentSlotType ) ) ) {
				var cell = CreateCell( type );
				_cellList.Add( cell );
				bool locked = !resultProxy.SlotEquippable( type );
				// For an empty slot, the cell shows no icon, slider or label, only its lock state.
				if( !equipment.ContainsKey( type ) ) {
					cell.Init( null, 0, 0, locked );
					continue;
				}
				// If the slot is equipped but has no before or after value, the cell stays in the
				// grid but Init is not called on it. Its stored values stay 0, so its Play
				// animates from 0 to 0.
				if( !before.ContainsKey( type ) || !after.ContainsKey( type ) ) {
					continue;
				}
				cell.Init( equipment[ type ], before[type], after[type], locked );
			}
			// The grids are repositioned only after all cells have been added, so each grid lays
			// out its full set of children once.
			_cell.SetActive( false );
			_containerWeapon.Reposition();
			_containerProtector.Reposition();
			_containerAccessory.Reposition();
		}

		EquipmentMasteryCell CreateCell( EquipmentSlotType type ) {
			var container	= GetContainer( type );
			var cell		= GameObject.Instantiate( _cell );
			cell.transform.ResetTo( container.transform );
			cell.SetActive( true );
			return cell;
		}

		/// <summary>
		/// Weapon, protector and accessory slots, two of each, map to their grids; any other value
		/// returns null.
		/// </summary>
		UIGrid GetContainer( EquipmentSlotType type ) {
			switch( type ) {
				case EquipmentSlotType.Weapon1:
				case EquipmentSlotType.Weapon2:
					return _containerWeapon;
				case EquipmentSlotType.Protector1:
				case EquipmentSlotType.Protector2:
					return _containerProtector;
				case EquipmentSlotType.Accessory1:
				case EquipmentSlotType.Accessory2:
					return _containerAccessory;
			}
			return null;
		}

		public Tween Play() {
			var sequence = DOTween.Sequence();
			foreach( var cell in _cellList ) {
				// Inserting every cell tween at time 0 makes them all run in parallel, so the
				// sequence lasts as long as the longest cell tween.
				sequence.Insert( 0.0f, cell.Play() );
			}
			sequence.Play();
			return sequence;
		}
	}
}
