/*
 * Adds no fields. Its exact type routes a skill to the shield branch of SkillManager.LunchSkill.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ShieldSO", menuName = "Skill/ShieldSO")]
public class ShieldSO : SkillDataSO
{
}
