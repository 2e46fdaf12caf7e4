/*
 * Copies the public color onto this object's renderer material every frame, in edit mode as well
 * as in play mode.
 */
using UnityEngine;

namespace Game.Cinema.TheaterAnimation
{
	[ExecuteInEditMode]
	public class MaterialColorApplyer : MonoBehaviour
	{
		private Renderer _ren;
		public Color color = Color.white;
		
		void Awake()
		{
			_ren = GetComponent<Renderer>();
		}
		
		void Update ()
		{
			_ren.material.color = this.color;
		}
	}
}
