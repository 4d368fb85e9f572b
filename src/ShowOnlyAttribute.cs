/*
 * A marker attribute with no members, applied to serialized fields through Unity's
 * PropertyAttribute.
 */
using UnityEngine;
public class ShowOnlyAttribute : PropertyAttribute { }
