/*
 * Flash ball settings. FlashBall.InitSkill copies the speed and the strike count.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FlashBallSO", menuName = "Skill/FlashBallSO")]

public class FlashBallSO : SkillDataSO
{
    public float speed;
    public int continuousTimes;//连携次数
}
