/*
 * Plays background music from a script line: Prepare loads the cue sheet named by args[1] while
 * the dialogue opens, Execute starts playback, and Cleanup unloads that same sheet when the
 * dialogue closes.
 */
using System.Collections;
using System.Collections.Generic;
using Engine.Common;
using Engine.Platforms.Unity.CRI;
using Engine.Sound;
using UnityEngine;

namespace Game.Line.Internal {

	/// <summary>
	/// Script command "#bgm_play"; Execute and Prepare use args[1] and Cleanup unloads args[1].
	/// </summary>
	internal class BgmPlayCommand : CommandSentence {

		public BgmPlayCommand( List<string> _args ) : base( _args ) {

		}

		public override void Execute() {

			// args[1] fills both the first and second PlayBgm parameters. args[2] is parsed with
			// the invariant culture, so "0.5" reads the same on any locale.
			Singleton<SoundPlayer>.instance.PlayBgm( _args[1], _args[1], float.Parse( _args[2], System.Globalization.CultureInfo.InvariantCulture ), 0.0f );
		}

		public override IEnumerator Prepare() {

			yield return Singleton<CriLoader>.instance.LoadCueSheet( _args[1] );
		}

		public override void Cleanup() { 

			Singleton<CriLoader>.instance.UnloadCueSheet( _args[1], false );
		}
	}
}
