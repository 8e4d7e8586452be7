/*
 * Models quests as a name, a goal and a progress, raising events after Process adds progress and
 * after Update replaces the goal. QuestSceneManager keeps the active quests in a list and raises
 * start and finish events; the interface exposes only the events and a read-only view of that
 * list.
 */
namespace ElleLia.Core.Quests.Logic
{
    public class Quest
    {
        public Quest(string p_name, int p_goal)
        {
            Name = p_name;
            Goal = p_goal;
        }

        public event Action<Quest> OnUpdate;
        public event Action<Quest> OnProcess;

        public string Name { get; }
        public int Goal { get; private set; }
        public int Progress { get; set; }

        public void Process(int p_amount)
        {
            // No bounds are applied, so progress may go negative or pass the goal. Setting
            // Progress directly raises no event.
            Progress += p_amount;
            OnProcess?.Invoke(this);
        }

        public void Update(int p_goal)
        {
            Goal = p_goal;
            OnUpdate?.Invoke(this);
        }
    }

    public interface IQuestSceneManager
    {
        event Action<Quest> OnStartQuest;
        event Action<Quest> OnFinishQuest;

        IEnumerable<Quest> ActiveQuests { get; }
    }

    public class QuestSceneManager : IQuestSceneManager
    {
        private readonly List<Quest> _activeQuests = new List<Quest>();

        public event Action<Quest> OnStartQuest;
        public event Action<Quest> OnFinishQuest;

        public IEnumerable<Quest> ActiveQuests => _activeQuests;

        public void StartQuest(Quest p_quest)
        {
            // Starting the same quest twice adds it twice.
            _activeQuests.Add(p_quest);
            OnStartQuest?.Invoke(p_quest);
        }

        public void FinishQuest(Quest p_quest)
        {
            // Removes one occurrence; the event fires only if something was removed, so finishing
            // an inactive quest does nothing.
            if (_activeQuests.Remove(p_quest))
                OnFinishQuest?.Invoke(p_quest);
        }
    }
}
