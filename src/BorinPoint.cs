/*
 * On Start, broadcasts this born-point root as both payload and sender.
 */
using UnityEngine;

public class BorinPoint : MonoBehaviour
{
    [Header("广播")] 
    public ObjectEventSO GetBornPointEvent;
    
     void Start()
    {
        GetBornPointEvent.RaisEvent(this,this);
    }
}
