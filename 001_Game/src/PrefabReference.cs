/*
 * Declares a PropertyAttribute with no members, usable as a marker on serialized fields.
 */
using UnityEngine;

public class PrefabReference : PropertyAttribute {
}
