/*
 * Keeps one UI element per active quest in a panel container, in step with the quest manager. On
 * start it subscribes to quest start and finish events, then replays the quests that are already
 * active so they get elements too. Each element stores its quest and refreshes its own values.
 * Quest update and process events, a successful gameplay load and a locale change all go through
 * UpdateQuest, which refreshes the matching element and then forces the panel layout to rebuild.
 * Finishing a quest detaches its handlers and destroys its element, and OnDispose removes the
 * subscriptions made in OnStart and StartQuestHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Quests.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Save.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Quest.Presentation
{
    public partial class QuestPanelController : PanelController
    {
        #region Private Fields
        private ISaveProjectManager _saveManager;
        private IQuestSceneManager _questManager;
        /// <summary>
        /// Parent of the per-quest runtime elements, taken from the second entry of PanelElements;
        /// each child carries a QuestPanelReferences component that links it to one quest.
        /// </summary>
        private PanelElement _container;
        #endregion
        #region Constructors
        public QuestPanelController(ref PanelControllerBaseData p_baseData) : base(ref p_baseData) { }
        #endregion
        #region Public - Implementation - PanelController
        public override void OnStart()
        {
            // Managers
            _saveManager = SceneContainer.Project.GetElement<ISaveProjectManager>(true);
            _questManager = SceneContainer.GetElement<IQuestSceneManager>(true);

            // Containers
            _container = PanelReferences.PanelElements[1];

            _questManager.OnStartQuest += StartQuestHandler;
            _questManager.OnFinishQuest += FinishQuestHandler;

            // Quests that started before this panel did raise no start event for it, so each one
            // goes through StartQuestHandler to get its element and subscriptions.
            foreach (var quest in _questManager.ActiveQuests)
            {
                StartQuestHandler(quest);
            }

            ShowHidePanel(true);

            // A successful load refreshes the existing elements in place; it neither creates nor
            // removes any.
            _saveManager.OnSuccessGameplayLoad += UpdateAllQuests;
        }

        public override void OnDispose()
        {
            _questManager.OnStartQuest -= StartQuestHandler;
            _questManager.OnFinishQuest -= FinishQuestHandler;

            // Mirrors the per-quest subscriptions from StartQuestHandler for the quests the
            // manager still lists as active.
            foreach (var quest in _questManager.ActiveQuests)
            {
                quest.OnUpdate -= QuestUpdateHandler;
                quest.OnProcess -= QuestProcessHandler;
            }

            _saveManager.OnSuccessGameplayLoad -= UpdateAllQuests;

            base.OnDispose();
        }

        public override void OnLocaleChanged()
        {
            base.OnLocaleChanged();

            // Runs after the base locale handling so every element re-reads its values.
            UpdateAllQuests();
        }
        #endregion
        #region Private Handlers
        private void StartQuestHandler(Core.Quests.Logic.Quest p_quest)
        {
            CreateElement(p_quest);

            p_quest.OnUpdate += QuestUpdateHandler;
            p_quest.OnProcess += QuestProcessHandler;

            // CreateElement does not rebuild the layout, so this immediate refresh is what lays
            // out the new element.
            QuestProcessHandler(p_quest);
        }

        private void FinishQuestHandler(Core.Quests.Logic.Quest p_quest)
        {
            p_quest.OnUpdate -= QuestUpdateHandler;
            p_quest.OnProcess -= QuestProcessHandler;

            RemoveElement(p_quest);
        }

        private void QuestUpdateHandler(Core.Quests.Logic.Quest p_quest)
        {
            UpdateQuest(p_quest);
        }

        private void QuestProcessHandler(Core.Quests.Logic.Quest p_quest)
        {
            UpdateQuest(p_quest);
        }

        /// <summary>
        /// The lookup matches by quest reference; if no element holds the quest, the result is
        /// null.
        /// </summary>
        private void UpdateQuest(Core.Quests.Logic.Quest p_quest)
        {
            var elementReferences = GetElementReferences(p_quest);

            elementReferences.UpdateValues();

            Rebuild();
        }

        private void UpdateAllQuests()
        {
            foreach (var element in _container.RuntimeElements)
            {
                var elementReferences = element.GetComponent<QuestPanelReferences>();

                // Elements with no quest assigned are skipped.
                if (elementReferences.Quest != null)
                    UpdateQuest(elementReferences.Quest);
            }
        }
        #endregion
        #region Private Methods
        private QuestPanelReferences CreateElement(Core.Quests.Logic.Quest p_quest)
        {
            QuestPanelReferences element = _container.AddRuntimeElement().GetComponent<QuestPanelReferences>();

            element.Quest = p_quest;

            element.UpdateValues();

            return element;
        }

        private void RemoveElement(Core.Quests.Logic.Quest p_quest)
        {
            RectTransform element = GetElement(p_quest);

            // Rebuild runs after the destroy call so the remaining elements are laid out again.
            _container.DestroyRuntimeElement(element);

            Rebuild();
        }

        /// <summary>
        /// Linear scan over the runtime elements that returns the first one whose quest is the same
        /// reference, or null when none matches.
        /// </summary>
        private RectTransform GetElement(Core.Quests.Logic.Quest p_quest)
        {
            foreach (var element in _container.RuntimeElements)
            {
                var questPanelReferences = element.GetComponent<QuestPanelReferences>();

                if (questPanelReferences.Quest == p_quest)
                    return element;
            }

            return null;
        }

        /// <summary>
        /// Same scan as GetElement, but it returns the QuestPanelReferences component instead of
        /// the transform.
        /// </summary>
        private QuestPanelReferences GetElementReferences(Core.Quests.Logic.Quest p_quest)
        {
            foreach (var element in _container.RuntimeElements)
            {
                var questPanelReferences = element.GetComponent<QuestPanelReferences>();

                if (questPanelReferences.Quest == p_quest)
                    return questPanelReferences;
            }

            return null;
        }

        private void Rebuild()
        {
            // GetComponentsInChildren lists the panel and its descendants parents-first, so
            // reversing the list rebuilds inner layout groups before the groups that contain them.
            IEnumerable<LayoutGroup> layoutsInContainer = PanelReferences.PanelTransform.gameObject.GetComponentsInChildren<LayoutGroup>().Reverse();
            foreach (var layoutGroup in layoutsInContainer)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(layoutGroup.transform as RectTransform);
                LayoutRebuilder.ForceRebuildLayoutImmediate(layoutGroup.transform as RectTransform);
            }
        }
        #endregion
    }
}
