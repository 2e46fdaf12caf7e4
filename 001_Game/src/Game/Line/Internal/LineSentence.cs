/*
 * Empty common base, so that spoken lines and commands can share one sentence list.
 */
using UnityEngine;

namespace Game.Line.Internal {
	internal class LineSentence {

		public LineSentence() {}
	}
}
