using DG.Tweening;
using UnityEngine;

public class NormalShield : EffectBase
{
    private GameObject followobj;
    public SpriteRenderer sprite;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (followobj != null)
        {
            // Stays half a unit above the followed object.
            transform.position = followobj.transform.position +Vector3.up * 0.5f;
        }
    }

    public override void InitSkill(SkillDataSO skillDataSO)
    {
        ShieldSO shieldSO = skillDataSO as ShieldSO;
        value = shieldSO.value;
        audioClip = skillDataSO.skillAudioClip;

        audioFXEvent.RaisEvent(audioClip, this);
    }

    /// <summary>
    /// 获取follow
    /// </summary>
    /// <param name="playerobj"></param>
    public void SetFollowTransform(GameObject playerobj)
    {
        followobj = playerobj;

        //玩家处于防御状态
        if(playerobj.GetComponent<Player>().currentDefense > 0)
        {
            MonoBaseManager<PoolTool>.GetInstance().ReturnObjectToPool(objName, gameObject);
        }
        else
        {
            // Only a shield that stays out fades; a pooled one must not carry an endless tween.
            ShowAndHide();
        }

        // Adds this shield's value to the player's defense.
        playerobj.GetComponent<Player>().AddDefense(value);
    }

    private void ShowAndHide()
    {
        // Fades between alpha 1 and 0.5 forever; the loop must be killed in OnDisable.
        sprite.DOFade(0.5f,1f).From(1).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutCirc);
    }

    private void OnDisable()
    {
        // Kills the endless fade so a pooled shield does not carry an active tween.
        sprite.DOKill(false);
    }

    public void PlayerDefenceBreak(int defenseAmount)
    {
        // Only a defense of zero returns the shield to the pool.
        if(defenseAmount == 0)
        {
            MonoBaseManager<PoolTool>.GetInstance().ReturnObjectToPool(objName, gameObject);
        }
    }
}
