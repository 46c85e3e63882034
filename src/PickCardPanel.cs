/*
 * Empty Start and Update, so this component does nothing.
 */
using UnityEngine;

public class PickCardPanel : MonoBehaviour
{
    
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }
}
