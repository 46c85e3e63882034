using UnityEngine;

/// <summary>
/// 放在对象类型触发事件
/// </summary>
public class ObjectEventListenr : BaseEventListener<object> {}
