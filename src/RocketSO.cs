using UnityEngine;

[CreateAssetMenu(fileName = "RocketSO", menuName = "Skill/RocketSO")]
public class RocketSO : SkillDataSO
{
    /// <summary>
    /// Speed sets the rocket's velocity.
    /// </summary>
    public SkillTarget skillTarget;
    public float speed;
}
