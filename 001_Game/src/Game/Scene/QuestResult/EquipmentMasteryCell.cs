/*
 * Shows one equipment slot's mastery on a scale of 0 to 100. Init stores the before and after
 * values, sets the slider to the before value and the label to the after value, and adds a small
 * icon when the slot holds equipment. Play animates the slider from before to after as fractions
 * of 100. When the result reaches full mastery, it turns the label red and plays a sound.
 */
using DG.Tweening;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.UI;
using UnityEngine;

namespace Game.Scene.QuestResult
{
	public class EquipmentMasteryCell : ContentsView {
		const int _masteryMax = 100;

		[SerializeField] private UILabel		_mastery;
		[SerializeField] private Slider			_slider;
		[SerializeField] private UISprite		_lock;
		[SerializeField] private GameObject		_iconContainer;

		int _before;
		int _after;

		void Start() {
		}

		public void Init( EquipmentProxy equipmentProxy, int before, int after, bool locked ) {
			_before = before;
			_after	= after;
			if( this._mastery != null ) {
				// The label shows the final value at once, for example 70/100, while the slider
				// still starts at the before value.
				this._mastery.text = string.Format( "{0}/{1}", after, _masteryMax );
			}
			if( _slider != null ) {
				_slider.UpdateValue( before, _masteryMax, false );
			}
			_lock.SetActive( locked );
			// A null equipment, meaning an empty slot, hides the slider and the label and leaves
			// only the lock sprite's state visible.
			_slider.SetActive( equipmentProxy != null );
			_mastery.SetActive( equipmentProxy != null );
			if( _iconContainer != null && equipmentProxy != null ) {
				var icon = Game.Scene.Equipment.UserEquipmentIconView.CreateSmall();
				icon.Initialize( equipmentProxy.userEquipment, new Engine.Common.TaskExecutor() );
				icon.ResetTo( _iconContainer.transform, new Vector2( -43, 46 ) );
				icon.transform.localScale = Vector3.one * 0.8f;
			}
		}

		public Tween Play() {
			if( _slider == null ) {
				return DOTween.Sequence();
			}
			// Both values are scaled by the 100 maximum; for example, before 40 and after 100
			// become 0.4 and 1.0.
			float before = _before/(float)_masteryMax;
			float after = _after/(float)_masteryMax;
			return _slider.Play( before, after, 0,
								() => {
									// On completion the slider is pinned to the end value. The red
									// label and the sound happen only when after is 1.0 or more,
									// that is mastery of at least 100.
									_slider.Set( after );
									if( after >= 1.0f ) {
										if( _mastery != null ) {
											_mastery.color = Color.red;
										}
										Engine.Common.Singleton<Engine.Sound.SoundPlayer>.instance.PlaySe( Engine.Sound.SoundPlayer.SeType.se_ok_m );
									}
								},
								()=> { });
		}
	}
}
