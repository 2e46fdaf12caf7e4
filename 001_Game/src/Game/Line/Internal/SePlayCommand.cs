/*
 * Plays a sound effect: Prepare loads the cue sheet named by args[0], Execute passes args[0],
 * args[1] and the parsed args[2] to PlaySe, and Cleanup unloads the sheet when the dialogue
 * closes.
 */
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity.CRI;
using Engine.Sound;
using UnityEngine;

namespace Game.Line.Internal {

	internal class SePlayCommand : CommandSentence {

		public SePlayCommand( List<string> _args ) : base( _args ) {

		}

		public override void Execute() {

			// float.Parse uses the invariant culture and throws on missing or malformed args.
			Singleton<SoundPlayer>.instance.PlaySe( _args[0], _args[1], float.Parse( _args[2], System.Globalization.CultureInfo.InvariantCulture ) );
		}

		public override IEnumerator Prepare() {

			yield return Singleton<CriLoader>.instance.LoadCueSheet( _args[0] );
		}

		public override void Cleanup() { 

			Singleton<CriLoader>.instance.UnloadCueSheet( _args[0], false );
		}
	}
}
