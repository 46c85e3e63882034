/*
 * Serializable snapshot of a named object's local position, rotation and scale.
 */
using UnityEngine;

[System.Serializable]
public class ChildTransformData
{
    public string name;
    public Vector3 localPosition;
    public Quaternion localRotation;
    public Vector3 localScale;

}
