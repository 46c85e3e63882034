/*
 * Shared data for every skill asset, plus the SkillTarget choice held by RocketSO.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SkillDataSO", menuName = "Skill/SkillDataSO")]
public class SkillDataSO : ScriptableObject
{
    #region SkillData
    public int value;
    /// <summary>
    /// The number of objects fired per use at the start. It is copied into a library entry's
    /// skillCount.
    /// </summary>
    public int gameObjectCount;
    public GameObject skillObj;
    public ExplosionSO explosionSO;
    public Sprite SkillImage;
    public string skillName;
    public AudioClip skillAudioClip;

    [TextAreaAttribute]
    public string skillDescription;
    #endregion


}

public enum SkillTarget
{
    Closest,
    random
}
