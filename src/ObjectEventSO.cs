/*
 * Event asset whose payload is any object, made from the Events menu.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "ObjectEventSO", menuName = "Events/ObjectEventSO")]
public class ObjectEventSO : BaseEventSO<object>
{
}
