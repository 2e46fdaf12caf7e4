/*
 * Builds an Actor on a new, empty GameObject created at construction.
 */
using UnityEngine;

namespace Game.Studio
{
	public class NullActor : Actor
	{
		public NullActor() : base(new GameObject())
		{
		}
	}
}
