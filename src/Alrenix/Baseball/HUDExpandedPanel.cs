using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Alrenix.Baseball
{
    /// <summary>
    /// The bat list of the expanded HUD: one DiscoveryPanel per bat plus a "random" panel. Bats
    /// unlock by level; premium bats are unlocked while subscribed. Opening and closing the menu
    /// goes through HUDExpandedPanelExtra, which holds the tabs. Keep this on an always active
    /// object, since the scrolling runs as its coroutine.
    /// </summary>
    public class HUDExpandedPanel : MonoBehaviour
    {
        public static HUDExpandedPanel instance;

        /// <summary>
        /// Red dot notifications: set when a subscription is bought, cleared when the tab opens or
        /// the subscription ends.
        /// </summary>
        public static bool newSubscriptionBalls;
        public static bool newSubscriptionBats;
        public static bool newSubscriptionBoys;

        public DiscoveryPanel batPanelPrefab;
        public ScrollRect batScrollRect;
        public float scrollDuration = 0.4f;

        [HideInInspector]
        public DiscoveryPanel selectedPanel;
        [HideInInspector]
        public bool isUnlocking;
        [HideInInspector]
        public bool isScrolling;

        /// <summary>
        /// Built on first use, as CharacterManager.Start may read it before this Start runs.
        /// </summary>
        public DiscoveryPanel randomDiscoveryPanel
        {
            get { Build(); return randomPanel; }
        }

        private DiscoveryPanel randomPanel;
        private DiscoveryPanel shownPanel;
        private List<DiscoveryPanel> batPanels;
        private Coroutine scrollRoutine;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            UpdateExpandedPanel(true);
            // On a first launch nothing is saved for CharacterManager to restore, so bat 0 is
            // swapped in.
            if (!ES2.Exists("BatID"))
            {
                selectedPanel = batPanels[0];
                UpdateBatSelection(true);
            }
        }

        /// <summary>
        /// Bats up to the current level start unlocked without the unlock sequence; only later
        /// level ups play it.
        /// </summary>
        private void Build()
        {
            if (batPanels != null)
                return;

            batPanels = new List<DiscoveryPanel>();
            randomPanel = CreatePanel(batPanelPrefab, batScrollRect.content, DiscoveryPanel.PanelType.Bat, -1);
            int level = BalanceSettings.ActiveSettings.levelingProperties.GetCurrentLevel();
            foreach (BalanceSettings.BalanceVersion._BatProperties.Bat bat in BalanceSettings.ActiveSettings.batProperties.Bats)
            {
                DiscoveryPanel panel = CreatePanel(batPanelPrefab, batScrollRect.content, DiscoveryPanel.PanelType.Bat, bat.ID);
                panel.isPremium = bat.isPremium;
                // Bat 0 is the fallback of SwapOutPremium, so it is always available.
                panel.isUnlocked = !bat.isPremium && (bat.ID == 0 || bat.UnlockLevel <= level);
                batPanels.Add(panel);
            }
        }

        /// <summary>
        /// Instantiates a panel prefab into a list. A "random" panel has ID -1 and is always
        /// selectable.
        /// </summary>
        public static DiscoveryPanel CreatePanel(DiscoveryPanel prefab, Transform content, DiscoveryPanel.PanelType type, int id)
        {
            DiscoveryPanel panel = Instantiate(prefab.gameObject, content).GetComponent<DiscoveryPanel>();
            panel.panelType = type;
            panel.ID = id;
            if (id < 0)
            {
                panel.isUnlocked = true;
                panel.SetNameAndValue("random", string.Empty);
                panel.EnableQuestionMark();
                if (panel.buyButton)
                    panel.buyButton.gameObject.SetActive(false);
            }
            return panel;
        }

        /// <summary>
        /// A random pick among the unlocked panels; premium ones only while subscribed. Null when
        /// none qualifies.
        /// </summary>
        public static DiscoveryPanel PickRandom(List<DiscoveryPanel> panels)
        {
            List<DiscoveryPanel> allowed = panels.FindAll(p => p.isUnlocked && (!p.isPremium || IAPManager.IsSubscribed));
            return allowed.Count > 0 ? allowed[Random.Range(0, allowed.Count)] : null;
        }

        /// <summary>
        /// Moves the selection indicator from the shown panel to the selected one. The selected
        /// panel is always told, as tapping it again closes the menu.
        /// </summary>
        public static void MoveSelectionIndicator(ref DiscoveryPanel shown, DiscoveryPanel selected)
        {
            if (shown && shown != selected)
                shown.DisableSelectionIndicator();
            selected.EnableSelectionIndicator();
            shown = selected;
        }

        private void RefreshBatPanel(DiscoveryPanel panel)
        {
            BalanceSettings.BalanceVersion._BatProperties bats = BalanceSettings.ActiveSettings.batProperties;
            BalanceSettings.BalanceVersion._BatProperties.Bat bat = bats.Bats[panel.ID];
            if (bat.isPremium)
                panel.isUnlocked = IAPManager.IsSubscribed;

            panel.SetNameAndValue(bat.Name, bat.isPremium ? string.Empty : bat.UnlockLevel.ToString());
            if (panel.isUnlocked)
                panel.EnableLevelNr(bat.UnlockLevel);
            else
                panel.EnableQuestionMark();

            if (panel.icon)
            {
                panel.icon.sprite = bat.PreviewImage;
                panel.icon.color = panel.isUnlocked ? bat.Color : bats.LockedColor;
            }
        }

        public void UpdateExpandedPanel(bool updatePosition)
        {
            Build();
            foreach (DiscoveryPanel panel in batPanels)
            {
                RefreshBatPanel(panel);
            }
            if (updatePosition && selectedPanel)
                SetBatPositionToBat(selectedPanel, DiscoveryPanel.PanelType.Bat, true);

            if (HUDExpandedPanelExtra.Instance)
                HUDExpandedPanelExtra.Instance.UpdateExpandedPanel(updatePosition);
        }

        /// <summary>
        /// Marks the bat with this ID as selected, for a bat CharacterManager has already swapped
        /// in.
        /// </summary>
        public void UpdateBatSelectionToID(int id, bool updatePosition, bool instant)
        {
            Build();
            DiscoveryPanel panel = batPanels.Find(p => p.ID == id);
            if (panel == null)
                return;

            selectedPanel = panel;
            ES2.Save(false, "BatRandom");
            MoveSelectionIndicator(ref shownPanel, selectedPanel);
            if (updatePosition)
                SetBatPositionToBat(selectedPanel, DiscoveryPanel.PanelType.Bat, instant);
        }

        /// <summary>
        /// Applies selectedPanel: swaps the bat in (a random one for the random panel) and saves
        /// whether random is chosen.
        /// </summary>
        public void UpdateBatSelection(bool updatePosition)
        {
            bool random = selectedPanel == randomDiscoveryPanel;
            ES2.Save(random, "BatRandom");
            if (random)
                SelectRandomBat();
            else
                CharacterManager.Instance.SwapOutBat(BalanceSettings.ActiveSettings.batProperties.Bats[selectedPanel.ID]);

            MoveSelectionIndicator(ref shownPanel, selectedPanel);
            if (updatePosition)
                SetBatPositionToBat(selectedPanel, DiscoveryPanel.PanelType.Bat);
        }

        public void SelectRandomBat()
        {
            Build();
            DiscoveryPanel pick = PickRandom(batPanels);
            if (pick)
                CharacterManager.Instance.SwapOutBat(BalanceSettings.ActiveSettings.batProperties.Bats[pick.ID]);
        }

        public void DisableHUD()
        {
            if (HUDExpandedPanelExtra.Instance)
                HUDExpandedPanelExtra.Instance.DisableHUD();
        }

        /// <summary>
        /// After a run: bats the current level reached unlock, with the menu opened on the bats
        /// tab.
        /// </summary>
        public void OnRunFinished()
        {
            UnlockBatsToLevel(BalanceSettings.ActiveSettings.levelingProperties.GetCurrentLevel());
        }

        public void ShowExpandedHudLevelUp(int level)
        {
            UnlockBatsToLevel(level);
        }

        private void UnlockBatsToLevel(int level)
        {
            Build();
            BalanceSettings.BalanceVersion._BatProperties.Bat[] bats = BalanceSettings.ActiveSettings.batProperties.Bats;
            List<DiscoveryPanel> reached = batPanels.FindAll(p => !p.isUnlocked && !bats[p.ID].isPremium && bats[p.ID].UnlockLevel <= level);
            if (reached.Count == 0)
                return;

            HUDExpandedPanelExtra.Instance.Open(HUDExpandedPanelExtra.OpenTab.Bats);
            foreach (DiscoveryPanel panel in reached)
            {
                // The panel keeps its locked look until SetPanelUnlocked, after the scroll to it.
                panel.isUnlocked = true;
                panel.OnNewUnlock();
            }
        }

        /// <summary>
        /// Scrolls the list of the panel's type so the panel is in view; isScrolling is set while
        /// the scroll animates.
        /// </summary>
        public void SetBatPositionToBat(DiscoveryPanel panel, DiscoveryPanel.PanelType type, bool instant = false)
        {
            ScrollRect scroll = batScrollRect;
            if (type == DiscoveryPanel.PanelType.Boy)
                scroll = HUDExpandedPanelExtra.Instance.boyScrollRect;
            else if (type == DiscoveryPanel.PanelType.Ball)
                scroll = HUDExpandedPanelExtra.Instance.ballScrollRect;

            int count = scroll.content.childCount;
            float point = count > 1 ? panel.transform.GetSiblingIndex() / (float)(count - 1) : 0f;
            Vector2 target = scroll.horizontal ? new Vector2(point, 0f) : new Vector2(0f, 1f - point);

            if (scrollRoutine != null)
                StopCoroutine(scrollRoutine);
            scrollRoutine = null;
            isScrolling = false;

            if (instant || scrollDuration <= 0f)
                scroll.normalizedPosition = target;
            else
                scrollRoutine = StartCoroutine(ScrollCoroutine(scroll, target));
        }

        private IEnumerator ScrollCoroutine(ScrollRect scroll, Vector2 target)
        {
            isScrolling = true;
            Vector2 start = scroll.normalizedPosition;
            // Unscaled, so the slow motion of a perfect hit does not stretch the scroll.
            for (float time = 0f; time < scrollDuration; time += Time.unscaledDeltaTime)
            {
                scroll.normalizedPosition = Vector2.Lerp(start, target, time / scrollDuration);
                yield return null;
            }
            scroll.normalizedPosition = target;
            isScrolling = false;
            scrollRoutine = null;
        }

        /// <summary>
        /// Shows the unlocked look of a panel once its unlock sequence has reached it.
        /// </summary>
        public void SetPanelUnlocked(DiscoveryPanel panel)
        {
            if (panel.panelType == DiscoveryPanel.PanelType.Bat)
                RefreshBatPanel(panel);
            else
                HUDExpandedPanelExtra.Instance.UpdateExpandedPanel(false);
        }
    }
}
