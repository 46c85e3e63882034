/*
 * Dart settings that NormalDart.InitSkill copies onto each dart. The timer value becomes the
 * dart's flight time.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DartSO", menuName = "Skill/DartSO")]
public class DartSO : SkillDataSO
{
    public float rotationSpeed;
    public float ellipseWidth;    // 椭圆长轴（水平方向）
    public float ellipseHeight;   // 椭圆短轴（垂直方向）
    public float timer;

}
