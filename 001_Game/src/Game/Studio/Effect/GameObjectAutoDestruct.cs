/*
 * Counts duration (10 s by default, hidden in the Inspector) down by frame time and destroys its
 * GameObject once it reaches zero, on the first Update if it starts at zero or below.
 */
using UnityEngine;

namespace Game.Studio.Effect
{
	public class GameObjectAutoDestruct :MonoBehaviour
	{
		[HideInInspector]
		public float duration = 10;
		
		private void Start () {
			
		}
		
		private void Update () {
			duration -= Time.deltaTime;
			if( duration <= 0 ){
				Destroy( gameObject );
			}
		}
	}
}
