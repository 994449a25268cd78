using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Alrenix.Baseball
{
    /// <summary>
    /// The tabbed character menu: bats (listed by HUDExpandedPanel), characters ("boys") and
    /// balls. Characters are bought for gems, balls come from rewards, item 0 of each is always
    /// unlocked and premium items are unlocked while subscribed.
    /// </summary>
    public class HUDExpandedPanelExtra : MonoBehaviour
    {
        public static HUDExpandedPanelExtra Instance;

        public enum OpenTab
        {
            Bats, Boys, Balls,
        }

        [HideInInspector]
        public OpenTab openTab;
        public bool isShown { get; private set; }
        /// <summary>
        /// Seconds the menu stays open after a bat unlock animation before closing by itself.
        /// </summary>
        public float autoCloseDelay = 1f;

        public GameObject menu;
        public GameObject openButton;
        public GameObject batsTab;
        public GameObject boysTab;
        public GameObject ballsTab;
        public GameObject batsMarker;
        public GameObject boysMarker;
        public GameObject ballsMarker;
        public GameObject buttonMarker;

        public DiscoveryPanel boyPanelPrefab;
        public DiscoveryPanel ballPanelPrefab;
        public ScrollRect boyScrollRect;
        public ScrollRect ballScrollRect;

        [HideInInspector]
        public DiscoveryPanel selectedBoyPanel;
        [HideInInspector]
        public DiscoveryPanel selectedBallPanel;

        /// <summary>
        /// Built on first use, as CharacterManager.Start may read them before this Start runs.
        /// </summary>
        public DiscoveryPanel randomBoyPanel
        {
            get { Build(); return randomBoy; }
        }

        public DiscoveryPanel randomBallPanel
        {
            get { Build(); return randomBall; }
        }

        private DiscoveryPanel randomBoy;
        private DiscoveryPanel randomBall;
        private DiscoveryPanel shownBoyPanel;
        private DiscoveryPanel shownBallPanel;
        private List<DiscoveryPanel> boyPanels;
        private List<DiscoveryPanel> ballPanels;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            Build();
            menu.SetActive(isShown);
            // On a first launch nothing is saved for CharacterManager to restore, so item 0 is
            // swapped in.
            if (!ES2.Exists("CharacterID"))
            {
                selectedBoyPanel = boyPanels[0];
                UpdateBoySelection(false);
            }
            if (!ES2.Exists("BallID"))
            {
                selectedBallPanel = ballPanels[0];
                UpdateBallSelection(false);
            }
        }

        private void Build()
        {
            if (boyPanels != null)
                return;

            boyPanels = new List<DiscoveryPanel>();
            randomBoy = HUDExpandedPanel.CreatePanel(boyPanelPrefab, boyScrollRect.content, DiscoveryPanel.PanelType.Boy, -1);
            foreach (GameSettings._CharacterProperties._CharacterData character in GameSettings.CharacterProperties.characters)
            {
                DiscoveryPanel panel = HUDExpandedPanel.CreatePanel(boyPanelPrefab, boyScrollRect.content, DiscoveryPanel.PanelType.Boy, character.ID);
                panel.isPremium = character.isPremium;
                panel.isUnlocked = character.isPremium ? IAPManager.IsSubscribed : character.ID == 0 || ES2.Exists("CharacterUnlocked" + character.ID);
                boyPanels.Add(panel);
            }

            ballPanels = new List<DiscoveryPanel>();
            randomBall = HUDExpandedPanel.CreatePanel(ballPanelPrefab, ballScrollRect.content, DiscoveryPanel.PanelType.Ball, -1);
            foreach (GameSettings._BallProperties._BallData ball in GameSettings.BallProperties.balls)
            {
                DiscoveryPanel panel = HUDExpandedPanel.CreatePanel(ballPanelPrefab, ballScrollRect.content, DiscoveryPanel.PanelType.Ball, ball.ID);
                panel.isPremium = ball.isPremium;
                panel.isUnlocked = ball.isPremium ? IAPManager.IsSubscribed : ball.ID == 0 || ES2.Exists("BallUnlocked" + ball.ID);
                ballPanels.Add(panel);
            }
        }

        /// <summary>
        /// The open button of the HUD; also closes the menu when it is shown.
        /// </summary>
        public void ToggleExpandedPanel()
        {
            AudioController.Play("ButtonPress");
            if (isShown)
                DisableHUD();
            else
                Open(openTab);
        }

        /// <summary>
        /// Opens the menu on a tab, if no other menu blocks it. The camera turns to the character,
        /// which blocks swinging until it is back.
        /// </summary>
        public void Open(OpenTab tab)
        {
            if (!isShown)
            {
                if (!TopHUD.Instance.CanOpenMenu())
                    return;

                isShown = true;
                menu.SetActive(true);
                TopHUD.Instance.OnOpenMenu(TopHUD.MenuType.Character);
                CameraInstance.Instance.MoveToFront();
                AudioController.Play("HUDOpen");
            }
            SelectTab((int)tab);
        }

        /// <summary>
        /// Tab buttons: 0 bats, 1 characters, 2 balls. Opening a tab clears its red dot.
        /// </summary>
        public void SelectTab(int tab)
        {
            openTab = (OpenTab)tab;
            batsTab.SetActive(openTab == OpenTab.Bats);
            boysTab.SetActive(openTab == OpenTab.Boys);
            ballsTab.SetActive(openTab == OpenTab.Balls);

            if (openTab == OpenTab.Bats)
                HUDExpandedPanel.newSubscriptionBats = false;
            else if (openTab == OpenTab.Boys)
                HUDExpandedPanel.newSubscriptionBoys = false;
            else
                HUDExpandedPanel.newSubscriptionBalls = false;

            HUDExpandedPanel.instance.UpdateExpandedPanel(true);
        }

        /// <summary>
        /// Reopens the current tab, e.g. after the subscription screen closed over the menu.
        /// </summary>
        public void SimulateTabOpen()
        {
            SelectTab((int)openTab);
        }

        /// <summary>
        /// Closes the menu; does nothing while it is not shown.
        /// </summary>
        public void DisableHUD()
        {
            if (!isShown)
                return;

            isShown = false;
            menu.SetActive(false);
            TopHUD.Instance.OnCloseMenu(TopHUD.MenuType.Character);
            CameraInstance.Instance.MoveToBack();
            AudioController.Play("HUDClose");
        }

        /// <summary>
        /// Hides the open button while another menu is open or a run is playing.
        /// </summary>
        public void HideHUD()
        {
            openButton.SetActive(false);
        }

        public void ShowHUD()
        {
            openButton.SetActive(true);
        }

        public void UpdateExpandedPanel(bool updatePosition)
        {
            Build();
            foreach (DiscoveryPanel panel in boyPanels)
            {
                if (panel.isPremium)
                    panel.isUnlocked = IAPManager.IsSubscribed;
                panel.SetNameAndValue(GameSettings.CharacterProperties.GetCharacterByID(panel.ID).name, string.Empty);
                RefreshLock(panel);
                if (panel.buyButton)
                {
                    // Only characters that are not premium can be bought.
                    panel.buyButton.gameObject.SetActive(!panel.isUnlocked && !panel.isPremium);
                    if (panel.buyButtonText)
                        panel.buyButtonText.text = GetCharacterPrice(panel.ID).ToString();
                }
            }
            foreach (DiscoveryPanel panel in ballPanels)
            {
                if (panel.isPremium)
                    panel.isUnlocked = IAPManager.IsSubscribed;
                panel.SetNameAndValue(GameSettings.BallProperties.GetBallByID(panel.ID).name, string.Empty);
                RefreshLock(panel);
            }

            if (updatePosition && selectedBoyPanel)
                HUDExpandedPanel.instance.SetBatPositionToBat(selectedBoyPanel, DiscoveryPanel.PanelType.Boy, true);
            if (updatePosition && selectedBallPanel)
                HUDExpandedPanel.instance.SetBatPositionToBat(selectedBallPanel, DiscoveryPanel.PanelType.Ball, true);

            SetMarker(batsMarker, HUDExpandedPanel.newSubscriptionBats);
            SetMarker(boysMarker, HUDExpandedPanel.newSubscriptionBoys);
            SetMarker(ballsMarker, HUDExpandedPanel.newSubscriptionBalls);
            SetMarker(buttonMarker, HUDExpandedPanel.newSubscriptionBats || HUDExpandedPanel.newSubscriptionBoys || HUDExpandedPanel.newSubscriptionBalls);
        }

        /// <summary>
        /// A locked item shows the question mark; an unlocked one shows neither it nor a level.
        /// </summary>
        private void RefreshLock(DiscoveryPanel panel)
        {
            if (panel.questionMark)
                panel.questionMark.SetActive(!panel.isUnlocked);
            if (panel.levelNrText)
                panel.levelNrText.gameObject.SetActive(false);
        }

        private void SetMarker(GameObject marker, bool active)
        {
            if (marker)
                marker.SetActive(active);
        }

        public void UpdateBoySelectionToID(int id)
        {
            Build();
            DiscoveryPanel panel = boyPanels.Find(p => p.ID == id);
            if (panel == null)
                return;

            selectedBoyPanel = panel;
            ES2.Save(false, "CharacterRandom");
            HUDExpandedPanel.MoveSelectionIndicator(ref shownBoyPanel, selectedBoyPanel);
        }

        /// <summary>
        /// Applies selectedBoyPanel: swaps the character in (a random one for the random panel)
        /// and saves whether random is chosen.
        /// </summary>
        public void UpdateBoySelection(bool updatePosition)
        {
            bool random = selectedBoyPanel == randomBoyPanel;
            ES2.Save(random, "CharacterRandom");
            if (random)
                SelectRandomBoy();
            else
                CharacterManager.Instance.SwapOutCharacter(GameSettings.CharacterProperties.GetCharacterByID(selectedBoyPanel.ID));

            HUDExpandedPanel.MoveSelectionIndicator(ref shownBoyPanel, selectedBoyPanel);
            if (updatePosition)
                HUDExpandedPanel.instance.SetBatPositionToBat(selectedBoyPanel, DiscoveryPanel.PanelType.Boy);
        }

        public void SelectRandomBoy()
        {
            Build();
            DiscoveryPanel pick = HUDExpandedPanel.PickRandom(boyPanels);
            if (pick)
                CharacterManager.Instance.SwapOutCharacter(GameSettings.CharacterProperties.GetCharacterByID(pick.ID));
        }

        public void UpdateBallSelectionToID(int id)
        {
            Build();
            DiscoveryPanel panel = ballPanels.Find(p => p.ID == id);
            if (panel == null)
                return;

            selectedBallPanel = panel;
            ES2.Save(false, "BallRandom");
            HUDExpandedPanel.MoveSelectionIndicator(ref shownBallPanel, selectedBallPanel);
        }

        /// <summary>
        /// Applies selectedBallPanel: swaps the ball in (a random one for the random panel) and
        /// saves whether random is chosen.
        /// </summary>
        public void UpdateBallSelection(bool updatePosition)
        {
            bool random = selectedBallPanel == randomBallPanel;
            ES2.Save(random, "BallRandom");
            if (random)
                SelectRandomBall();
            else
                CharacterManager.Instance.SwapOutBall(GameSettings.BallProperties.GetBallByID(selectedBallPanel.ID));

            HUDExpandedPanel.MoveSelectionIndicator(ref shownBallPanel, selectedBallPanel);
            if (updatePosition)
                HUDExpandedPanel.instance.SetBatPositionToBat(selectedBallPanel, DiscoveryPanel.PanelType.Ball);
        }

        public void SelectRandomBall()
        {
            Build();
            DiscoveryPanel pick = HUDExpandedPanel.PickRandom(ballPanels);
            if (pick)
                CharacterManager.Instance.SwapOutBall(GameSettings.BallProperties.GetBallByID(pick.ID));
        }

        /// <summary>
        /// The first locked ball a reward can grant (premium balls excluded), or -1 when every
        /// such ball is unlocked.
        /// </summary>
        public int GetFirstLockedBallID()
        {
            Build();
            DiscoveryPanel panel = ballPanels.Find(p => !p.isUnlocked && !p.isPremium);
            return panel ? panel.ID : -1;
        }

        /// <summary>
        /// Saves the ball as unlocked and plays its unlock sequence, which also selects it.
        /// </summary>
        public void UnlockBall(int id)
        {
            Build();
            DiscoveryPanel panel = ballPanels.Find(p => p.ID == id);
            ES2.Save(true, "BallUnlocked" + id);
            panel.isUnlocked = true;
            UpdateExpandedPanel(false);
            panel.OnNewUnlockBall();
        }

        /// <summary>
        /// CharacterBuyPrice, plus CharacterBuyIncrease for each character bought so far.
        /// </summary>
        public int GetCharacterPrice(int id)
        {
            int bought = ES2.Exists("CharacterBuyCount") ? ES2.Load<int>("CharacterBuyCount") : 0;
            BalanceSettings.BalanceVersion._GeneralBalanceSettings settings = BalanceSettings.ActiveSettings.generalSettings;
            return settings.CharacterBuyPrice + settings.CharacterBuyIncrease * bought;
        }

        /// <summary>
        /// Saves a bought character; DiscoveryPanel.UnlockCharacter takes the gems and selects it.
        /// </summary>
        public void UnlockCharacter(int id)
        {
            int bought = ES2.Exists("CharacterBuyCount") ? ES2.Load<int>("CharacterBuyCount") : 0;
            ES2.Save(true, "CharacterUnlocked" + id);
            ES2.Save(bought + 1, "CharacterBuyCount");
        }
    }
}
