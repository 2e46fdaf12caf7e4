/*
 * Declares a ContentsView subclass whose Start and Init bodies are empty, adding no behaviour of
 * its own.
 */
using DG.Tweening;
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;
using Game.Model.Proxy;
using Game.Scene.UI;

namespace Game.Scene.World
{
	public class WantedCard : ContentsView
	{
        // Use this for initialization
        void Start ()
        {
        }

        public void Init()
        {
        }
	}
}
