using UnityEngine;

[CreateAssetMenu(fileName = "FlashBallSO", menuName = "Skill/FlashBallSO")]

public class FlashBallSO : SkillDataSO
{
    /// <summary>
    /// Continuous times sets how many hits the chain makes.
    /// </summary>
    public float speed;
    public int continuousTimes;//连携次数
}
