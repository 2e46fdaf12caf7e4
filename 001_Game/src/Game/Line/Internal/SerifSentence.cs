/*
 * Parses a dialogue line of whitespace-separated tokens into public fields that LineView reads to
 * build each row. The tokens are actor, side, display name and message, then an optional emote and
 * an optional "skip".
 */
using UnityEngine;

namespace Game.Line.Internal {
	internal class SerifSentence : LineSentence {
		public string	actor;
		public Side		side;
		public string	name;
		public string	message;
		public string	emo;
		public bool		isSkip;

		/// <summary>
		/// Leaves every field at its default. LineView uses it as the starting previous speaker, so
		/// a first line with an actor counts as a new speaker.
		/// </summary>
		public SerifSentence() {}
		public SerifSentence( string src ) {

			var split = src.Split( new char[]{ '\t', ' ' }, System.StringSplitOptions.RemoveEmptyEntries );

			// With fewer than four tokens it logs an error and returns with the fields unset. The
			// object is still handed back to the caller.
			if( split.Length < 4 ) {
				Debug.LogError( "less parametor count : (" + split.Length + ") " + src );
				return;
			}

			actor		= split[0];

			// Side matching ignores case, so "L", "left" and "<" all give LEFT. Any other side
			// text logs an error and leaves name and message unset.
			split[1] = split[1].ToLower();
			if( split[1] == "left" || split[1] == "l" || split[1] == "<" )
				side = Side.LEFT;
			else if( split[1] == "right" || split[1] == "r" || split[1] == ">" )
				side = Side.RIGHT;
			else {
				Debug.LogError( "invalid side string : " + src );
				return;
			}

			name = split[2];

			// The message cannot contain spaces, because spaces split tokens. Each '/' becomes a
			// line break, so "Hi/there" shows on two lines.
			message = split[3].Replace( "/", "\n" );

			// With six tokens, the fifth is the emote and the sixth sets isSkip only if it is
			// exactly "skip". Seven or more tokens set neither field.
			if( 6 == split.Length ) {
				emo = split[4];
				if( "skip" == split[5] )
					isSkip = true;
			} else
			if( 5 == split.Length ) {

				// With five tokens, the last one is read as the skip marker if it equals "skip",
				// and otherwise as the emote name.
				if( "skip" == split[4] ) {
					isSkip = true;
				} else {

					emo = split[4];
				}
			}
		}
	}
}
