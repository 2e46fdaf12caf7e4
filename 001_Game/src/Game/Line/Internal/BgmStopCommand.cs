/*
 * Stops background music. The single argument args[0] is parsed as an invariant-culture float and
 * passed to StopBgm, and a missing or malformed value throws.
 */
using System.Collections.Generic;
using Engine.Common;
using Engine.Sound;
using UnityEngine;

namespace Game.Line.Internal {
	internal class BgmStopCommand : CommandSentence {

		public BgmStopCommand( List<string> _args ) : base( _args ) {

		}

		public override void Execute() {

			Singleton<SoundPlayer>.instance.StopBgm( float.Parse( _args[0], System.Globalization.CultureInfo.InvariantCulture ) );
		}
	}
}
