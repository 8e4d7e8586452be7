// The start: does the engine's part, then takes one command a line.
using System.Globalization;
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Quest.Presentation;
using ElleLia.VF.Save.Logic;
using UnityEngine;
using UnityEngine.UI;

// The save path is the first command-line argument, or "gameplay.save" when none is given.
var saveManager = new SaveProjectManager(args.Length > 0 ? args[0] : "gameplay.save");
var questManager = new QuestSceneManager();
// The save manager sits in the outer container, reachable only through Project, and the quest
// manager sits in the inner container that the panel receives.
var sceneContainer = new SceneContainer(new SceneContainer(null, saveManager), questManager);
var quests = new Dictionary<string, Quest>();
PanelReferences panel = null;
PanelElement questList = null;
QuestPanelController controller = null;

// Builds the panel by hand: the root starts inactive until the controller shows it, and the quest
// list is a child whose template carries Text and QuestPanelReferences, so every cloned row has
// both. In PanelElements, index 0 is an element on the root and index 1 is the quest list. Each
// call replaces the panel and controller without disposing the old ones.
void Open()
{
    panel = new GameObject().AddComponent<PanelReferences>();
    panel.gameObject.SetActive(false);
    questList = new GameObject().AddComponent<PanelElement>();
    questList.transform.SetParent(panel.transform);
    questList.Template = (RectTransform)new GameObject().AddComponent<Text>().transform;
    questList.Template.gameObject.AddComponent<QuestPanelReferences>();
    panel.PanelTransform = (RectTransform)panel.transform;
    panel.PanelElements = new[] { panel.gameObject.AddComponent<PanelElement>(), questList };

    var baseData = new PanelControllerBaseData { SceneContainer = sceneContainer, PanelReferences = panel };
    controller = new QuestPanelController(ref baseData);
    controller.OnStart();
}

Open();
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ');
    try
    {
        switch (words[0])
        {
            case "start":
                // The quest is stored under its name before it starts, replacing any earlier quest
                // with that name; "start a 4" creates quest a with goal 4.
                questManager.StartQuest(quests[words[1]] = new Quest(words[1], int.Parse(words[2])));
                break;
            case "process":
                // An unknown name, a missing word or a non-number throws here; the catch below
                // prints the message and the loop goes on.
                quests[words[1]].Process(int.Parse(words[2]));
                break;
            case "update":
                quests[words[1]].Update(int.Parse(words[2]));
                break;
            case "finish":
                questManager.FinishQuest(quests[words[1]]);
                break;
            case "load":
                // Saved progress is applied to every quest started this run, including finished
                // ones, because the dictionary keeps them.
                saveManager.LoadGameplay(quests.Values);
                break;
            case "locale":
                // The new culture changes how row percentages are formatted, so the controller is
                // told to refresh.
                CultureInfo.CurrentCulture = new CultureInfo(words[1]);
                controller.OnLocaleChanged();
                break;
            case "dispose":
                controller.OnDispose();
                break;
            case "open":
                Open();
                break;
            default:
                throw new InvalidOperationException($"Unknown command: {words[0]}");
        }
    }
    catch (Exception exception)
    {
        Console.WriteLine(exception.Message);
    }

    // After every command, including failed ones, prints the current row texts, with "(hidden)"
    // added when the panel root is inactive, as it is after dispose.
    var texts = string.Join(", ", questList.RuntimeElements.Select(p_element => p_element.GetComponent<Text>().text));
    Console.WriteLine(panel.gameObject.activeSelf ? texts : "(hidden) " + texts);
}
