using UnityEngine;
/// <summary>
//定义一个继承自BaseEventSO<int>的可序列化类型，并将其命名为IntEventSO（学名泛型特例化）
/// </summary>
//在unity菜单栏上显示图标
[CreateAssetMenu(fileName = "IntEventSO", menuName = "Events/IntEventSO")]
public class IntEventSO : BaseEventSO<int>
{
}
