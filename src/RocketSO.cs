/*
 * Rocket settings. NormalRocket.InitSkill copies speed, and the asset's type picks the rocket
 * branch in SkillManager.LunchSkill.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RocketSO", menuName = "Skill/RocketSO")]
public class RocketSO : SkillDataSO
{
    public SkillTarget skillTarget;
    public float speed;
}
