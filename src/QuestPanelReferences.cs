/*
 * Writes a row as the quest's name and its progress over goal as a whole percentage in the current
 * culture, such as "a 25%" in en-US for 1 of 4.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Quest.Presentation
{
    public class QuestPanelReferences : MonoBehaviour
    {
        public Core.Quests.Logic.Quest Quest;

        public void UpdateValues()
        {
            GetComponent<Text>().text = $"{Quest.Name} {(double)Quest.Progress / Quest.Goal:P0}";
        }
    }
}
