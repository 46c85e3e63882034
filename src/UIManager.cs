/*
 * Shows or hides four panels from int events, where 0 hides and any other value shows. Only the
 * pick-card panel also raises an event.
 */
using UnityEngine;


public class UIManager : MonoBehaviour
{
    public GameObject pickCardPanel;
    public GameObject GameOverPanel;
    public GameObject GameWinPanel;
    public GameObject SettingPanel;

    public IntEventSO GameStopOrGoEvent; 

    public void setPickCardPanelEvent(int i)
    {
        // GameStopOrGoEvent gets the opposite value: 0 when the panel opens and 1 when it closes.
        if (i == 0)
        {
            pickCardPanel.SetActive(false);
            GameStopOrGoEvent.RaisEvent(1, this);
        }
        else
        {
            pickCardPanel.SetActive(true);
            GameStopOrGoEvent.RaisEvent(0, this);
        }
    }

    public void setGameOverPanelEvent(int i)
    {
        if (i == 0)
        {
            GameOverPanel.SetActive(false);
        }
        else
        {
            GameOverPanel.SetActive(true);
        }
    }

    public void setGameWinPanelEvent(int i)
    {
        if (i == 0)
        {
            GameWinPanel.SetActive(false);
        }
        else
        {
            GameWinPanel.SetActive(true);
        }
    }
    
    public void setSettingPanel(int i)
    {
        if (i == 0)
        {
            SettingPanel.SetActive(false);
        }
        else
        {
            SettingPanel.SetActive(true);
        }
    }
}
