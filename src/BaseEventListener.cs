/*
 * Ties a component to one event asset: while enabled it subscribes and passes each raised value to
 * the response set in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// 泛型监听器
/// </summary>
/// <typeparam name="T"></typeparam>
public class BaseEventListener<T> : MonoBehaviour
{
    public BaseEventSO<T> eventSO;
    public UnityEvent<T> response;  // 关联的响应

    // 添加订阅
    private void OnEnable()
    {
        if (eventSO != null)
            eventSO.OnEventRaised += OnEventRaised;
    }

    // 移除订阅
    private void OnDisable()
    {
        // Unsubscribing stops the asset from calling a disabled listener.
        if (eventSO != null)
            eventSO.OnEventRaised -= OnEventRaised;
    }

    // 响应
    private void OnEventRaised(T value)
    {
      response?.Invoke(value);
    }
}
