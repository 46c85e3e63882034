/*
 * Empty marker; objects carrying it are gathered as enemy spawn points.
 */
using UnityEngine;

public class ChildrenBornPoint : MonoBehaviour
{
     void Start()
    {
        
    }

     void Update()
    {
        
    }
}
