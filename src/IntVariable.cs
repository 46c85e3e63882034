/*
 * A ScriptableObject asset that holds a shared int with a max value and broadcasts each change.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IntVariable",menuName = "Variable/IntVariable")]
public class IntVariable : ScriptableObject
{
    public int maxValue;
    public int currentValue;
    public IntEventSO ValueChangedEvent;
    [SerializeField]
    [TextArea]
    private string description;
    public void SetValue(int value)
    {
        // Stores the value before raising the event, so listeners that read currentValue see the
        // new one; nothing clamps it to maxValue.
        currentValue = value;
        ValueChangedEvent?.RaisEvent(value, this);
    }

}
