/*
 * The quest panels of the "UIManager" object, reachable through the static uiManager: the quest
 * panel and the quest log panel under its QuestCanvas child. The pause menu hides both.
 */
using UnityEngine;

public class QuestUIManager : MonoBehaviour
{
    public static QuestUIManager uiManager;

    public GameObject questPanel;
    public GameObject questLogPanel;

    void Awake()
    {
        uiManager = this;
        questPanel = transform.Find("QuestCanvas/QuestPanel").gameObject;
        questLogPanel = transform.Find("QuestCanvas/QuestLogPanel").gameObject;
    }

    public void HideQuestPanel()
    {
        questPanel.SetActive(false);
    }

    public void HideQuestLogPanel()
    {
        questLogPanel.SetActive(false);
    }
}
