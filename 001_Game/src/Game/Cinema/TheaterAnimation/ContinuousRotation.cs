/*
 * Spins the object around its local Z axis by speed degrees every frame, in the editor as well,
 * keeping the angle within 0 to 360.
 */
using UnityEngine;

namespace Game.Cinema.TheaterAnimation
{
	[ExecuteInEditMode]
	public class ContinuousRotation : MonoBehaviour
	{
		public float speed;
		void Awake()
		{
		}

		void Update ()
		{
			float angle = Mathf.Repeat( transform.localRotation.eulerAngles.z + speed, 360 );
			transform.localRotation = Quaternion.Euler( transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y, angle );
		}
	}
}
