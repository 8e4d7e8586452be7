/*
 * Loads saved quest progress from a text file of "name progress" lines by setting Progress on the
 * quest with that name. The event is raised only after all lines are applied; a missing file
 * returns without it.
 */
namespace ElleLia.VF.Save.Logic
{
    public interface ISaveProjectManager
    {
        event Action OnSuccessGameplayLoad;
    }

    public class SaveProjectManager : ISaveProjectManager
    {
        private readonly string _path;

        public SaveProjectManager(string p_path)
        {
            _path = p_path;
        }

        public event Action OnSuccessGameplayLoad;

        public void LoadGameplay(IEnumerable<Core.Quests.Logic.Quest> p_quests)
        {
            if (!File.Exists(_path))
                return;

            foreach (var line in File.ReadAllLines(_path))
            {
                var words = line.Split(' ');
                // First throws when no quest has the saved name, leaving earlier lines applied and
                // no event raised.
                p_quests.First(p_quest => p_quest.Name == words[0]).Progress = int.Parse(words[1]);
            }

            OnSuccessGameplayLoad?.Invoke();
        }
    }
}
