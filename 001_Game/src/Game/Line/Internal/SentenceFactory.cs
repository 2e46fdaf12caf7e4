/*
 * Turns one script line into a sentence object. A line beginning with '#' becomes one of four
 * sound commands, and any other line becomes a spoken SerifSentence.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Line.Internal {

	internal class SentenceFactory {

		public static LineSentence Create( string input ) {
							
			// This checks only the very first character, so a line with spaces before its '#' is
			// treated as dialogue.
			if( input.StartsWith( "#", System.StringComparison.Ordinal ) ) {

				// 行分割
				var split = input.Split( new char[]{ '\t', ' ' }, System.StringSplitOptions.RemoveEmptyEntries );

				// 文法取得
				var type = split[0].TrimStart( new char[] { '#' } );

				// 引数取得
				var args = new List<string>( split );
				// Example: "#se_play a b 0.5" gives type "se_play" and args ["a","b","0.5"].
				// TrimStart strips every leading '#', so "##se_play" matches too.
				args.RemoveAt( 0 );
				
				// タイプに合わせて分岐
				switch( type ) {
				case "se_play":
					return new SePlayCommand( args );
				case "se_stop":
					return new SeStopCommand( args );
				case "bgm_play":
					return new BgmPlayCommand( args );
				case "bgm_stop":
					return new BgmStopCommand( args );
				}
				// An unknown command name, including a bare "#", throws. The throw propagates out
				// of LineView.Show and stops the rest of the script.
				throw new System.Exception( "無効な命令 " + input );

			} else {

				return new SerifSentence( input );
			}
		}
	}
}
