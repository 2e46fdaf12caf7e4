/*
 * Shows a download progress gauge while the asset installer fetches a list of assets. The static
 * Download coroutine prepares the installer with the list, starts its download on this singleton's
 * coroutine runner, then polls once per frame. Positive progress goes to Show, and Hide runs once
 * the installer reports completion. Show plays the fade-in tween only on the first update after a
 * hide, which it tracks with _value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.Asset;

namespace Game.Scene{
	public class DownloadView : Engine.Platforms.Unity.SingletonBehaviour<DownloadView>{
		[SerializeField] private TweenAlpha	_tween;
		[SerializeField] private UIPanel _content;
		[SerializeField] private UISprite _gauge;

		/// <summary>
		/// Last progress value shown; zero means the gauge is hidden, so the next Show plays the
		/// fade-in tween again.
		/// </summary>
		float _value;

		public static IEnumerator Download(List<string> list){
			AssetInstaller.instance.Prepare(list);
			SingletonBehaviour<DownloadView>.instance.StartCoroutine(AssetInstaller.instance.Download(Constants.assetBundlePath+Constants.platform));

			// The loop ends only when the installer reports completion; a progress of 0 is skipped
			// so the gauge stays hidden until data starts arriving.
			while(AssetInstaller.instance.completed == false){
				if(0 < AssetInstaller.instance.progress){
					SingletonBehaviour<DownloadView>.instance.Show(AssetInstaller.instance.progress);
				}
				yield return null;
			}

			SingletonBehaviour<DownloadView>.instance.Hide();
		}

		public float progress{
			get{
				return AssetInstaller.instance.progress;
			}
		}

		public bool completed{
			get{
				return AssetInstaller.instance.completed;
			}
		}

		public void Show(float value01){
			_content.SetActive(true);
			// The bar scales only along x, so a value01 of 0.25 draws a quarter-width gauge.
			_gauge.transform.localScale = new Vector3(value01, 1f, 1f);

			if(Mathf.Approximately(_value, 0f)){
				_tween.PlayForward();
			}
			
			_value = value01;
		}

		public void Hide(){
			// Resetting _value to zero makes the next Show replay the fade-in.
			_value = 0f;

			_content.SetActive(false);
			_tween.PlayReverse();
		}
	}
}
