/*
 * Pre-game panel where the player steps through starting skills by index and then starts a run. It
 * only broadcasts the index; the skill data comes back through ShowCard, and an adjusted index
 * through OnSkillManagerSetUIIndexEvent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReadyPanel : MonoBehaviour
{
   
    public Card card;
    public int currentIndex;
    private SkillDataSO currentSkilldata;
    [Header("广播")]
    public IntEventSO UISelectSkillIndexEvent;
    public ObjectEventSO LoadFightSenceEvent;

    public ObjectEventSO InitNewGameSkillEvent;
    void Start()
    {
        // Asks for the skill at the starting index so the card is filled on open.
        ShowSkillData();

    }

    public void ShowCard(object obj)
    {
        currentSkilldata = obj as SkillDataSO;
        card.InitCardData(currentSkilldata);
    }
    //通知管理器数据
    public void ShowSkillData()
    {
        UISelectSkillIndexEvent.RaisEvent(currentIndex, this);
    }
    public void AddIndex()
    {
        // No range check happens here; any correction has to come back through
        // OnSkillManagerSetUIIndexEvent.
        currentIndex++;
        ShowSkillData();
    }
    public void SubIndex()
    {
        currentIndex--;
        ShowSkillData();
    }
    //管理器通知当前索引更新
    public void OnSkillManagerSetUIIndexEvent(int index)
    {
        currentIndex = index;
    }
    public void StartGame()
    {
        // Sends the chosen skill before asking to load the fight scene; it stays null if ShowCard
        // was never called.
        InitNewGameSkillEvent.RaisEvent(currentSkilldata, this);
        LoadFightSenceEvent.RaisEvent(null, this);
    }

}
