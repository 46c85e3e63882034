using UnityEngine;
/// <summary>
/// 放在int类型触发事件
/// </summary>
public class IntEventListener : BaseEventListener<int>{}
