/*
 * Test behaviour whose DECIDE button runs the gambit container through GambitDecider's Evaluate,
 * Extract and Decide, in that order.
 */
using Game.Battle.Controller.Gambit;
using UnityEngine;

namespace Test.Battle
{
	public class GambitTest : MonoBehaviour
	{
		private GambitContainer container = new GambitContainer();
		
		void Start()
		{
			for (var i = 0; i < 10; i++)
			{
			}
		}

		void Update()
		{

		}

		void OnGUI()
		{
			if (GUILayout.Button("DECIDE"))
			{
				GambitDecider.Decide(GambitDecider.Extract(GambitDecider.Evaluate(container)));
			}
		}
	}
}
