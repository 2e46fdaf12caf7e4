/*
 * Declares ErrorGUI as a singleton behaviour with no members of its own.
 */
using UnityEngine;
using Engine.Common;
using Engine.Platforms.Unity;

public class ErrorGUI : Engine.Platforms.Unity.SingletonBehaviour<ErrorGUI>
{
}
