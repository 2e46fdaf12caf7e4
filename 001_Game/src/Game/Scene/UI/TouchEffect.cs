/*
 * Plays a particle burst where the first finger touches down, using one effect instance created on
 * first touch under the NGUI root and restarted on every new touch.
 */
using UnityEngine;

using Engine.Platforms.Unity;
using DG.Tweening;

namespace Game.Scene.UI
{
	public class TouchEffect : MonoBehaviour
	{
		[SerializeField] UIRoot _root;
		[SerializeField] ParticleSystem _touchEffectSource;
		private ParticleSystem _touchEffect;

		private bool isTouched
		{
			get
			{
				// Only touch index 0 in its Began phase counts, so held or moving fingers and
				// extra fingers trigger nothing.
				if( Input.touchCount > 0 )
				{
					if( Input.GetTouch(0).phase == TouchPhase.Began )
					{
						return true;
					}
				}

				return false;
			}
		}

		Vector3 touchEffOfs = new Vector3( 0, 0, -1000 );

		private Vector3 touchedPos
		{
			get
			{
				Vector3 screenPos = (Vector3)Input.GetTouch(0).position; // スクリーン上でタッチされた座標

				//正規化補正
				float offsetAspect = ((float)Screen.width/Screen.height)/Constants.screenAspect; //Screenサイズがスタジオの解像度と異なる場合の補正

				// Maps pixels to UI-root units centred on zero: with activeHeight 1280, a touch at
				// the top edge gives y = (1 - 0.5) * 1280 = 640; offsetAspect cancels
				// screenAspect, so x is scaled by activeHeight times the real width/height ratio.
				screenPos.x = screenPos.x / Screen.width;
				screenPos.y = screenPos.y / Screen.height;
				screenPos.x = screenPos.x - 0.5f;
				screenPos.y = screenPos.y - 0.5f;
				screenPos.x = screenPos.x * (_root.activeHeight * Constants.screenAspect * offsetAspect); //Scaleに補正をかける（幅全体基準）
				screenPos.y = screenPos.y * _root.activeHeight; //Scaleに補正をかける（高さ全体出基準）

				return screenPos;
			}
		}

		private void UpdateTouchEffect()
		{
			if( this.isTouched )
			{
				if( _touchEffect == null )
				{
					_touchEffect = GameObject.Instantiate( _touchEffectSource.gameObject, (_root.gameObject.transform ) ).GetComponent<ParticleSystem>();
					ParticleSystem.MainModule _main = _touchEffect.main;
					// Unscaled time on the root system and every child system keeps the effect
					// animating while Time.timeScale is zero.
					_main.useUnscaledTime = true;

					foreach( var ps in _touchEffect.gameObject.GetComponentsInChildren<ParticleSystem>() )
					{
						_main = ps.main;
						_main.useUnscaledTime = true;
					
					}
				}

				if( _touchEffect.isPlaying)
				{
					// Stopping first lets Play restart the burst at the new position.
					_touchEffect.Stop();
				}

				_touchEffect.gameObject.transform.localPosition = this.touchedPos + this.touchEffOfs;

				_touchEffect.Play();
			}
		}

	    void Update()
	    {
			UpdateTouchEffect();
	    }
	}
}
