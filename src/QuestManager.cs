/*
 * Counts quest progress per objective on the "QuestManager" object, reachable through the static
 * questManager. Enemies add one to "Kill spiders.", "Kill goblins." or "Kill boss." as they die.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestManager : MonoBehaviour
{
    public static QuestManager questManager;

    public Dictionary<string, int> questItems = new Dictionary<string, int>();

    void Awake()
    {
        questManager = this;
    }

    public void AddQuestItem(string objective, int amount)
    {
        questItems.TryGetValue(objective, out int count);
        questItems[objective] = count + amount;
    }
}
