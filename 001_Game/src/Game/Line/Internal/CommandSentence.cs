/*
 * Base for script commands: it holds the tokens that follow the command word and gives empty
 * defaults for the Execute, Prepare and Cleanup steps that LineView drives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Game.Line.Internal {

	internal class CommandSentence : LineSentence {

		/// <summary>
		/// Index 0 is the first argument, because SentenceFactory removes the command token before
		/// construction.
		/// </summary>
		protected List<string> _args;
		
		public CommandSentence( List<string> _args ) {

			this._args = _args;
		}

		public virtual void Execute() {

			;
		}

		public virtual IEnumerator Prepare() {
			yield break;
		}

		public virtual void Cleanup() {

		}
	}
}
