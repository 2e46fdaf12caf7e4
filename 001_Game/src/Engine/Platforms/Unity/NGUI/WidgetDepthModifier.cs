/*
 * Declares an empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Engine.Platforms.Unity.NGUI
{
    public class WidgetDepthModifier : MonoBehaviour {
	}
}
