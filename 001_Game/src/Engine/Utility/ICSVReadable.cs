/*
 * Lets a type fill its own state by parsing CSV text.
 */
using System;

namespace Engine.Utility
{
	public interface ICSVReadable
	{
		void Parse(String csvText);
	}
}
