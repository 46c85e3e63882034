/*
 * Awake stores the component as the static instance; GetInstance returns null before that, and the
 * latest Awake wins.
 */
using UnityEngine;

public class MonoBaseManager<T> : MonoBehaviour where T :MonoBehaviour{
    
    static private T instance;

    static public T GetInstance()
    {
        return instance;
    }
 
    protected virtual void Awake()
    { 
        instance = this as T;
    }
}
