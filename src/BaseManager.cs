/// <summary>
/// Creates one T lazily on the first Instance call, then returns it every time.
/// </summary>
public class BaseManager<T> where T : new(){

    static private T instance;

    static public T Instance()
    {
        if (instance==null)
        {
            instance = new T();
        }
        return instance; 
    }
}
