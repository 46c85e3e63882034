/*
 * Holds the name that an explosion's pool is keyed by, used both to spawn and to return it.
 */
using UnityEngine;

public class ExplosionBase : MonoBehaviour
{
    public string ExplosionName;
}
