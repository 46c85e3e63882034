using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 基础事件通道
/// 带一个触发器和监听器
/// </summary>
/// <typeparam name="T">事件的数据类型（如int, float, string等）</typeparam>
public class BaseEventSO<T> : ScriptableObject
{
    [TextArea]
    public string description;  // 事件描述
    public UnityAction<T> OnEventRaised; //创建一个自定义动作事件
    public string lastSender;

    // 触发方法
    public void RaisEvent(T value, object sender)
    {
        // Listeners run before lastSender is recorded. The sender must not be null.
        OnEventRaised?.Invoke(value);
        lastSender =sender.ToString();
    }
}
