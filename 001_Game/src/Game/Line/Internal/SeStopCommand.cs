/*
 * Stops a sound effect by passing args[0], args[1] and args[2] to StopSe, with args[2] parsed as
 * an invariant-culture float; a missing or malformed third argument throws.
 */
using System.Collections.Generic;
using Engine.Common;
using Engine.Sound;
using UnityEngine;

namespace Game.Line.Internal {
	internal class SeStopCommand : CommandSentence {

		public SeStopCommand( List<string> _args ) : base( _args ) {

		}

		public override void Execute() {

			Singleton<SoundPlayer>.instance.StopSe( _args[0], _args[1], float.Parse( _args[2], System.Globalization.CultureInfo.InvariantCulture ) );
		}
	}
}
