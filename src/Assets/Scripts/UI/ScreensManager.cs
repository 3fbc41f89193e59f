/*
 * Builds screens, panels, popups and the two HUDs from prefabs in a ScreensData asset on first
 * request, and caches them by type for reuse. Screens form a stack: showing one hides the current
 * top and pushes the new one, and GoBack pops it and reshows the one below. Panels stay outside
 * the stack, popups go onto a canvas chosen by layer, and plain message popups are built anew on
 * each call. Start shows the first screen, pre-builds the listed panels and starts watching
 * GameSparks availability. Static entry points do nothing, or return null, while no instance
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using GameSparks.Core;

public class ScreensManager : MonoBehaviour {

	#region screensManager

	/// <summary>
	/// Pairs a popup layer with the canvas its popups are parented to; lookups take the first entry
	/// whose layer matches.
	/// </summary>
	[Serializable]
	public class PopupCanvases
	{
		public EPopupLayer layer;
		public Canvas popupsCanvas;
	}
	public enum EPopupLayer{
		Map,
		UI
	}

	/// <summary>
	/// Set by the first instance to wake. The static show and stack methods check it and do nothing
	/// while it is null.
	/// </summary>
	public static ScreensManager Instance { get; private set; }

	public Camera uiCamera;

	[SerializeField]
	private Canvas hudCanvas;
	[SerializeField]
	private Canvas workingCanvas;
	[SerializeField]
	private List<PopupCanvases> PopupsCanvases;
	[SerializeField]
	private ScreensData Screens;

	[SerializeField]
	private EScreenType FirstScreen;
	[SerializeField]
	private List<EPanelType> preInitPanels;

	private MapUI screenHUD;
	private BattleFieldUI battleHUD;

	/// <summary>
	/// Caches of built instances keyed by type. A screen is built again only after RemoveScreen
	/// destroys it, and popups created with ignoreInstantiated never enter the cache.
	/// </summary>
	private Dictionary<EScreenType,IUIScreen> InstantiatedScreens;
	private Dictionary<EPopupType,IngamePopup> InstantiatedPopups;
	private Dictionary<EPanelType,IngamePanel> InstantiatedPanels;

	/// <summary>
	/// The last element is the top. ShowScreen hides lower entries when it pushes over them, and
	/// the same screen may appear more than once.
	/// </summary>
	private List<IUIScreen> ScreenStack;

	private Action<bool> OnInitializationComplete { get; set; }

	public bool needShowMainMenu = true;

	#region next_deploy_settings

	/// <summary>
	/// Null when the stack is empty.
	/// </summary>
	public IUIScreen TopScreen {
		get { 
			return this.ScreenStack.Count>0 ? this.ScreenStack[this.ScreenStack.Count-1] : null; 
		}
	}

	public MapUI ScreenHUD{
		get { 
			return this.screenHUD; 
		}
	}

	public BattleFieldUI BattleFieldHUD{
		get { 
			return this.battleHUD; 
		}
	}

	public Canvas WorkingCanvas
	{
		get {
			return this.workingCanvas;
		}
	}

	#endregion

	/// <summary>
	/// Keeps the first instance alive across scene loads and destroys the GameObject of any later
	/// copy, so only the surviving instance creates the caches and the stack.
	/// </summary>
	private void Awake()
	{
		if (ScreensManager.Instance == null)
		{
			ScreensManager.Instance = this;
			DontDestroyOnLoad(this.gameObject);

			this.InstantiatedScreens = new Dictionary<EScreenType,IUIScreen>();
			this.InstantiatedPopups = new Dictionary<EPopupType,IngamePopup>();
			this.InstantiatedPanels = new Dictionary<EPanelType,IngamePanel>();
			this.ScreenStack = new List<IUIScreen>();
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

    private void Start()
    {
        // FirstScreen goes through the same stack path as any other screen and becomes the bottom
        // entry.
        ShowScreen(this.FirstScreen);

        foreach (var p in this.preInitPanels)
        {
            // ShowPanel runs Init for a panel it builds, so each listed panel is built,
            // initialised and hidden here, and later ShowPanel calls reuse it without Init. Each
            // listed type needs a prefab, because the result is used without a null check.
            ShowPanel(p).Hide();
        }

        // Removed again in OnDestroy, so the static event stops calling this manager once it is
        // destroyed.
        GS.GameSparksAvailable += ChangeAvailableGS;
        // The startup check looks only at device reachability, not at GameSparks.
        CheckAndShowNoInternetConnectionPopupForStart();
    }

    private void OnDestroy()
    {
        GS.GameSparksAvailable -= ChangeAvailableGS;
    }

	/// <summary>
	/// The map HUD lives on hudCanvas and is never pushed on the screen stack, so GoBack and
	/// HideAllScreens leave it alone.
	/// </summary>
	public static void ShowHUD()
	{
		if( ScreensManager.Instance != null )
		{
			IUIScreen screenRef = null;
			if( ScreensManager.Instance.screenHUD == null ) screenRef = ScreensManager.Instance.CreateHUD();
			else screenRef = ScreensManager.Instance.screenHUD;

			if(screenRef != null) screenRef.Show();
		}
	}

	/// <summary>
	/// Does nothing if the HUD was never created.
	/// </summary>
	public static void HideHUD()
	{
		if( ScreensManager.Instance != null
				&& ScreensManager.Instance.screenHUD != null ) 	ScreensManager.Instance.screenHUD.Hide();

	}
    
    /// <summary>
    /// Same lazy creation as ShowHUD, for the battle HUD, which is stored separately.
    /// </summary>
    public static void ShowBattleFieldHUD()
    {
        if (ScreensManager.Instance != null)
        {
            IUIScreen screenRef = null;
            if (ScreensManager.Instance.battleHUD == null) screenRef = ScreensManager.Instance.CreateBattleFieldHUD();
            else screenRef = ScreensManager.Instance.battleHUD;

            if (screenRef != null) screenRef.Show();
        }
    }
    
    public static void HideBattleFieldHUD()
    {
        if (ScreensManager.Instance != null
                && ScreensManager.Instance.battleHUD != null) ScreensManager.Instance.battleHUD.Hide();
    }

	/// <summary>
	/// Reuses the cached screen or builds it, hides the current top, pushes and shows the screen,
	/// then runs Init unless needInit is false. Showing a screen that is already stacked pushes it
	/// again: showing A, then B, then A gives [A, B, A], and two GoBack calls return to A through
	/// B. If the screen is already the top, it is hidden and shown again. Returns null when there
	/// is no prefab, and the stack is left unchanged.
	/// </summary>
	public static IUIScreen ShowScreen( EScreenType screen, bool needInit = true)
	{
		if( ScreensManager.Instance != null ) 
		{
			IUIScreen screenRef = null;
			if( ScreensManager.Instance.InstantiatedScreens.ContainsKey(screen)) 
			{
				screenRef = ScreensManager.Instance.InstantiatedScreens[screen];
			}
			else
			{
				screenRef = ScreensManager.Instance.CreateScreen(screen);
			}

			if(screenRef != null) 
			{
				if(ScreensManager.Instance.TopScreen != null )
				{
					ScreensManager.Instance.TopScreen.Hide();
				}
				
				ScreensManager.Instance.ScreenStack.Add(screenRef);
				
				screenRef.Show();
				
				// Init runs on every call that has needInit set, not only the first, unlike
				// ShowPanel.
				if (needInit) screenRef.Init();

				return screenRef;
			}
		}

		return null;
	}
	
	/// <summary>
	/// Calls ManualHide on a built screen but leaves the stack as it is, so the screen stays
	/// TopScreen if it was on top. Returns null for a type that was never built.
	/// </summary>
	public static IUIScreen HideScreen(EScreenType screen)
	{
		IUIScreen screenRef = null;
		if( ScreensManager.Instance != null && ScreensManager.Instance.InstantiatedScreens.ContainsKey(screen))
		{
			screenRef = ScreensManager.Instance.InstantiatedScreens[screen];
			screenRef.ManualHide();
		}
		return screenRef;
	}
	
	public static IUIScreen GetScreen( EScreenType screen )
	{
		if( ScreensManager.Instance != null
		   && ScreensManager.Instance.InstantiatedScreens.ContainsKey(screen))
		{
			return ScreensManager.Instance.InstantiatedScreens[screen];
		}
		
		return null;
	}
	
	/// <summary>
	/// Panels are not stacked and hide nothing. Init runs only when the panel is built here; for a
	/// cached panel needInit is forced to false.
	/// </summary>
	public static IUIPanel ShowPanel( EPanelType panel, bool needInit = true)
	{
		if( ScreensManager.Instance != null )
		{
			IUIPanel panelRef = null;
			if( ScreensManager.Instance.InstantiatedPanels.ContainsKey(panel) )
			{
				panelRef = ScreensManager.Instance.InstantiatedPanels[panel];
				needInit = false;
			}
			else
			{
				panelRef = ScreensManager.Instance.CreatePanel(panel);
			}
			
			if(panelRef != null) 
			{
				panelRef.Show();
				
				if (needInit) panelRef.Init();
				
				return panelRef;
			}
		}
		
		return null;
	}

    /// <summary>
    /// Builds a new, uncached popup on each call, so several can be open at once. The button titles
    /// are localization keys translated here, while the title and content are used as given. Both
    /// callback kinds are attached.
    /// </summary>
    public static IngamePopup ShowThreeButtonsPopup(string titleStr, string contentStr, PopupCloseAction popupCloseCallBack = null, MutliBtnPopupCloseAction popupMultiBtnCloseCallback = null, 
        EPopupLayer popupLayer = EPopupLayer.UI, string firstBtnTitle = "screen.all.button.ok", string secondBtnTitle = "screen.all.button.altok", 
        string thirdBtnTitle = "screen.all.button.cancel", bool firstBtnInteractable = true, bool secondBtnInteractable = true, bool thirdBtnInteractable = true)
	{
		IngamePopup popup = null;
		if( ScreensManager.Instance != null )
		{
			popup = ScreensManager.Instance.CreatePopup( EPopupType.ThreeButtonsPopup, popupLayer, true);
			ThreeButtonsPopup tbp = popup as ThreeButtonsPopup;
			if (tbp != null) {
				tbp.InitButtons(LocalizationManager.GetLocalizedString(firstBtnTitle), LocalizationManager.GetLocalizedString(secondBtnTitle),
                    LocalizationManager.GetLocalizedString(thirdBtnTitle), firstBtnInteractable, secondBtnInteractable, thirdBtnInteractable);
                tbp.SetTitle (titleStr);
				tbp.SetContentText (contentStr);
				tbp.SetCallback (popupCloseCallBack);
                tbp.SetCallback(popupMultiBtnCloseCallback);
				tbp.Show ();
			}
		}
		return popup;
	}

	/// <summary>
	/// Same uncached pattern with two buttons and one close callback; the title and content are not
	/// localized here.
	/// </summary>
	public static IngamePopup ShowTwoButtonsPopup(string titleStr, string contentStr, PopupCloseAction popupCloseCallBack = null, 
		EPopupLayer popupLayer = EPopupLayer.UI, string firstBtnTitle = "screen.all.button.ok", string secondBtnTitle = "screen.all.button.cancel")
	{
		IngamePopup popup = null;
		if( ScreensManager.Instance != null )
		{
			popup = ScreensManager.Instance.CreatePopup( EPopupType.TwoButtonsPopup, popupLayer, true);
			TwoButtonsPopup twoButtonsPopup = popup as TwoButtonsPopup;
			if (twoButtonsPopup != null) {
				twoButtonsPopup.InitButtons(LocalizationManager.GetLocalizedString(firstBtnTitle), LocalizationManager.GetLocalizedString(secondBtnTitle));
				twoButtonsPopup.SetTitle (titleStr);
				twoButtonsPopup.SetContentText (contentStr);
				twoButtonsPopup.SetCallback (popupCloseCallBack);
				twoButtonsPopup.Show ();
			}
		}
		return popup;
	}

	/// <summary>
	/// Unlike the other message popups, this one also passes the title and content through
	/// GetLocalizedString, so all three strings are treated as keys.
	/// </summary>
	public static IngamePopup ShowOneButtonPopup(string titleStr, string contentStr, PopupCloseAction popupCloseCallBack = null, 
		EPopupLayer layer = EPopupLayer.UI, string btnTitle = "screen.all.button.ok")
	{
		IngamePopup popup = null;
		if( ScreensManager.Instance != null )
		{
			popup = ScreensManager.Instance.CreatePopup( EPopupType.OneButtonPopup, layer, true);
			OneButtonPopup oneButtonPopup = popup as OneButtonPopup;
            
            if (popup != null) {
				oneButtonPopup.InitButtons(LocalizationManager.GetLocalizedString(btnTitle));
                oneButtonPopup.SetTitle(LocalizationManager.GetLocalizedString(titleStr));
                oneButtonPopup.SetContentText(LocalizationManager.GetLocalizedString(contentStr));
                oneButtonPopup.SetCallback (popupCloseCallBack);
				oneButtonPopup.Show ();
			}
		}
		return popup;
	}

    /// <summary>
    /// The availability flag is ignored; the full check reads GS.Available itself.
    /// </summary>
    private void ChangeAvailableGS(bool isAvailable)
    {
        CheckAndShowNoInternetConnectionPopup();
    }

    /// <summary>
    /// Passes withGS as false, so only Application.internetReachability decides whether the popup
    /// appears.
    /// </summary>
    public static void CheckAndShowNoInternetConnectionPopupForStart()
    {
        CheckAndShowNoInternetConnectionPopup(null, false);
    }

    /// <summary>
    /// Tracks the no-internet popup that is showing. ShowOneButtonPopup builds a new instance on
    /// every call, so without this, repeated checks would stack copies.
    /// </summary>
    private static IngamePopup NoInternetConnectionPopup = null;
    /// <summary>
    /// Returns true when offline or when the check is deferred, and false when online. Before
    /// localization is ready, it only registers the startup variant on onReady, so that later check
    /// ignores GS and onClose. Offline means GS is unavailable while withGS is true, or the device
    /// has no reachability. For example, with withGS false and GS down but the device reachable,
    /// the result is false. Pressing OK reruns the check with the same onClose and withGS true, so
    /// the popup keeps returning until the connection is back.
    /// </summary>
    public static bool CheckAndShowNoInternetConnectionPopup(PopupCloseAction onClose = null, bool withGS = true)
    {
        if (!LocalizationManager.IsReady)
        {
            LocalizationManager.onReady += CheckAndShowNoInternetConnectionPopupForStart;
            return true;
        }
        // onClose is called with true on every check that passes the localization test, before the
        // result is known.
        if (onClose != null) onClose(true);
        if ((!GS.Available && withGS) || Application.internetReachability == NetworkReachability.NotReachable)
        {
            // A new popup is shown only when none is tracked or the tracked one is no longer
            // showing.
            if (NoInternetConnectionPopup == null || !NoInternetConnectionPopup.IsShowed)
            {
                NoInternetConnectionPopup = ShowOneButtonPopup(string.Empty, LocalizationManager.GetLocalizedString("screen.nointernetconnection.message"), (x) => { CheckAndShowNoInternetConnectionPopup(onClose); },
                    ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
            }
            return true;
        }
        else
        {
            // Once online, a popup that is still visible is hidden and the reference is cleared,
            // so the next outage builds a fresh one.
            if (NoInternetConnectionPopup != null && NoInternetConnectionPopup.IsShowed)
            {
                NoInternetConnectionPopup.Hide();
                NoInternetConnectionPopup = null;
            }
        }
        return false;
    }

    /// <summary>
    /// Typed popups use one cached instance, built once on the UI layer; the callback is replaced
    /// on every call.
    /// </summary>
    public static void ShowChangePasswordPopup(PopupCloseAction popupCloseCallBack = null)
    {
        if (ScreensManager.Instance != null)
        {
            IngamePopup popup = null;
            if (ScreensManager.Instance.InstantiatedPopups.ContainsKey(EPopupType.ChangePasswordPopup))
            {
                popup = ScreensManager.Instance.InstantiatedPopups[EPopupType.ChangePasswordPopup];
            }
            else
            {
                popup = ScreensManager.Instance.CreatePopup(EPopupType.ChangePasswordPopup, EPopupLayer.UI, false);
            }

            if (popup != null)
            {
                popup.SetCallback(popupCloseCallBack);
                popup.Show();
            }
        }
    }

    /// <summary>
    /// Same cached pattern. Init receives the robot on each call, so the single instance shows the
    /// latest robot.
    /// </summary>
    public static void ShowRobotNameEditPopup(Robot robotData, PopupCloseAction popupCloseCallBack = null)
    {
        if (ScreensManager.Instance != null)
        {
            IngamePopup popup = null;
            if (ScreensManager.Instance.InstantiatedPopups.ContainsKey(EPopupType.RobotNameEditPopup))
            {
                popup = ScreensManager.Instance.InstantiatedPopups[EPopupType.RobotNameEditPopup];
            }
            else
            {
                popup = ScreensManager.Instance.CreatePopup(EPopupType.RobotNameEditPopup, EPopupLayer.UI, false);
            }

            RobotNameEditPopup robotEditNamePopup = popup as RobotNameEditPopup;
            if (robotEditNamePopup != null)
            {
                robotEditNamePopup.Init(robotData);
                robotEditNamePopup.SetCallback(popupCloseCallBack);
                robotEditNamePopup.Show();
            }
        }
    }

	/// <summary>
	/// Same cached pattern as ShowRobotNameEditPopup, for the robot statistics popup.
	/// </summary>
	public static void ShowRobotStatisticsPopup(Robot robotData, PopupCloseAction popupCloseCallBack = null)
	{
		if( ScreensManager.Instance != null )
		{
			IngamePopup popup = null;
			if( ScreensManager.Instance.InstantiatedPopups.ContainsKey(EPopupType.RobotStatisticsPopup) ) 
			{
				popup = ScreensManager.Instance.InstantiatedPopups[EPopupType.RobotStatisticsPopup];
			}
			else
			{
				popup = ScreensManager.Instance.CreatePopup( EPopupType.RobotStatisticsPopup,
					EPopupLayer.UI, 
					false);
			}

			RobotStatisticsPopup robotStatisticsPopup = popup as RobotStatisticsPopup;
			if (robotStatisticsPopup != null){
				robotStatisticsPopup.Init(robotData);
				robotStatisticsPopup.SetCallback (popupCloseCallBack);
				robotStatisticsPopup.Show ();
			}
		}
	}

	/// <summary>
	/// Returns the popup after showing it. Returns null when no manager exists or the cached object
	/// is not a PlayerStatisticsChatPopup.
	/// </summary>
	public static PlayerStatisticsChatPopup ShowPlayerStatisticsChatPopup(PlayerProfile playerData, PopupCloseAction popupCloseCallBack = null)
	{
		if( ScreensManager.Instance != null )
		{
			IngamePopup popup = null;
			if( ScreensManager.Instance.InstantiatedPopups.ContainsKey(EPopupType.PlayerStatisticsChatPopup) ) 
			{
				popup = ScreensManager.Instance.InstantiatedPopups[EPopupType.PlayerStatisticsChatPopup];
			}
			else
			{
				popup = ScreensManager.Instance.CreatePopup( EPopupType.PlayerStatisticsChatPopup, 
					EPopupLayer.UI, 
					false);
			}

			PlayerStatisticsChatPopup playerStatisticsChatPopup = popup as PlayerStatisticsChatPopup;
			if (playerStatisticsChatPopup != null){
				playerStatisticsChatPopup.Init(playerData);
				playerStatisticsChatPopup.SetCallback (popupCloseCallBack);
				playerStatisticsChatPopup.Show ();
			}
			return playerStatisticsChatPopup;
		}
		return null;
	}

	/// <summary>
	/// Same as the chat variant but with its own cached instance and no return value.
	/// </summary>
	public static void ShowPlayerStatisticsPopup(PlayerProfile playerData, PopupCloseAction popupCloseCallBack = null)
	{
		if( ScreensManager.Instance != null )
		{
			IngamePopup popup = null;
			if( ScreensManager.Instance.InstantiatedPopups.ContainsKey(EPopupType.PlayerStatisticsPopup) ) 
			{
				popup = ScreensManager.Instance.InstantiatedPopups[EPopupType.PlayerStatisticsPopup];
			}
			else
			{
				popup = ScreensManager.Instance.CreatePopup( EPopupType.PlayerStatisticsPopup, 
					EPopupLayer.UI, 
					false);
			}

			PlayerStatisticsPopup playerStatisticsPopup = popup as PlayerStatisticsPopup;
			if (playerStatisticsPopup != null){
				playerStatisticsPopup.Init(playerData);
				playerStatisticsPopup.SetCallback (popupCloseCallBack);
				playerStatisticsPopup.Show ();
			}
		}
	}

    /// <summary>
    /// Shares the SkillInfoPopup instance with ShowInstantPowerUpInfoPopup, so whichever call came
    /// last decides what it shows.
    /// </summary>
    public static void ShowSkillInfoPopup(Talnotor.DataTemplates.Battle.SkillBattleData skillBattleData, SkillsSettings.ESkillGroupType skillGroupType, PopupCloseAction popupCloseCallBack = null)
    {
        if (ScreensManager.Instance != null)
        {
            IngamePopup popup = null;
            if (ScreensManager.Instance.InstantiatedPopups.ContainsKey(EPopupType.SkillInfoPopup))
            {
                popup = ScreensManager.Instance.InstantiatedPopups[EPopupType.SkillInfoPopup];
            }
            else
            {
                popup = ScreensManager.Instance.CreatePopup(EPopupType.SkillInfoPopup,
                    EPopupLayer.UI,
                    false);
            }

            SkillInfoPopup skillPopup = popup as SkillInfoPopup;
            if (skillPopup != null)
            {
                skillPopup.Init(skillBattleData, skillGroupType);
                skillPopup.SetCallback(popupCloseCallBack);
                skillPopup.Show();
            }
        }
    }

    /// <summary>
    /// Reuses the skill popup type and calls its Init overload for power-up data.
    /// </summary>
    public static void ShowInstantPowerUpInfoPopup(Talnotor.DataTemplates.Battle.InstantPowerUpsBattleData InstantPowerUpBattleData,
                                                   PopupCloseAction popupCloseCallBack = null)
    {
        if (ScreensManager.Instance != null)
        {
            IngamePopup popup = null;
            if (ScreensManager.Instance.InstantiatedPopups.ContainsKey(EPopupType.SkillInfoPopup))
            {
                popup = ScreensManager.Instance.InstantiatedPopups[EPopupType.SkillInfoPopup];
            }
            else
            {
                popup = ScreensManager.Instance.CreatePopup(EPopupType.SkillInfoPopup,
                    EPopupLayer.UI,
                    false);
            }

            SkillInfoPopup skillPopup = popup as SkillInfoPopup;
            if (skillPopup != null)
            {
                skillPopup.Init(InstantPowerUpBattleData);
                skillPopup.SetCallback(popupCloseCallBack);
                skillPopup.Show();
            }
        }
    }

	/// <summary>
	/// isOurRobot is passed to Init together with the robot data.
	/// </summary>
	public static void ShowRobotBattleStatisticsPopup(Talnotor.DataTemplates.Battle.RobotBattleData robotData, bool isOurRobot, PopupCloseAction popupCloseCallBack = null)
	{
		if( ScreensManager.Instance != null )
		{
			IngamePopup popup = null;
			if( ScreensManager.Instance.InstantiatedPopups.ContainsKey(EPopupType.RobotBattleStatisticsPopup) ) 
			{
				popup = ScreensManager.Instance.InstantiatedPopups[EPopupType.RobotBattleStatisticsPopup];
			}
			else
			{
				popup = ScreensManager.Instance.CreatePopup( EPopupType.RobotBattleStatisticsPopup,
					EPopupLayer.UI, 
					false);
			}

			RobotBattleStatisticsPopup robotBattleStatisticsPopup = popup as RobotBattleStatisticsPopup;
			if (robotBattleStatisticsPopup != null){
				robotBattleStatisticsPopup.Init(robotData, isOurRobot);
				robotBattleStatisticsPopup.SetCallback (popupCloseCallBack);
				robotBattleStatisticsPopup.Show ();
			}
		}
	}

	/// <summary>
	/// Keeps one cached toast. On each call a cached toast is moved to the requested layer's
	/// canvas, because the layer may differ from the one it was built on; a new toast is built on
	/// that canvas directly. hideDelay is passed on to Show.
	/// </summary>
	public static void ShowToast(string contentStr, EPopupLayer popupLayer = EPopupLayer.UI, float hideDelay = 5f)
	{
		if( ScreensManager.Instance != null )
		{
			IngamePopup popup = null;
			ToastPopup toastPopup = null;
			if( ScreensManager.Instance.InstantiatedPopups.ContainsKey(EPopupType.ToastPopup) ) 
			{
				popup = ScreensManager.Instance.InstantiatedPopups[EPopupType.ToastPopup];
				toastPopup = popup as ToastPopup;

				var popupCanvas = ScreensManager.Instance.PopupsCanvases.Find(x => x.layer == popupLayer).popupsCanvas;

				toastPopup.transform.SetParent(popupCanvas.transform);
			}
			else
			{
				popup = ScreensManager.Instance.CreatePopup( EPopupType.ToastPopup,
					popupLayer, 
					false);
				toastPopup = popup as ToastPopup;
			}

			if (toastPopup != null){
				toastPopup.SetContentText (contentStr);
				toastPopup.Show (hideDelay);
			}

		}
	}

	/// <summary>
	/// The layer counts only when the popup is first built; later calls reuse it on its original
	/// canvas. The button titles reach Init untranslated.
	/// </summary>
	public static void ShowPricePopup(string title, string contentStr, IDictionary<ECurrencyType, int> price, PopupCloseAction popupCloseCallBack = null, 
		EPopupLayer popupLayer = EPopupLayer.UI, string firstBtnTitle = "Ok", string secondBtnTitle = "Cancel")
	{
		if( ScreensManager.Instance != null )
		{
			IngamePopup popup = null;
			if( ScreensManager.Instance.InstantiatedPopups.ContainsKey(EPopupType.PricePopup) ) 
			{
				popup = ScreensManager.Instance.InstantiatedPopups[EPopupType.PricePopup];
			}
			else
			{
				popup = ScreensManager.Instance.CreatePopup( EPopupType.PricePopup, 
					popupLayer, 
					false);
			}

			PricePopup pricePopup = popup as PricePopup;
			if (pricePopup != null){
				pricePopup.Init(price, firstBtnTitle, secondBtnTitle);
				pricePopup.SetTitle (title);
				pricePopup.SetContentText (contentStr);
				pricePopup.SetCallback (popupCloseCallBack);
				pricePopup.Show ();
			}
		}
	}

    /// <summary>
    /// Same cached pattern as ShowChangePasswordPopup.
    /// </summary>
    public static void ShowForgotPasswordPopup(PopupCloseAction popupCloseCallBack = null)
    {
        if (ScreensManager.Instance != null)
        {
            IngamePopup popup = null;
            if (ScreensManager.Instance.InstantiatedPopups.ContainsKey(EPopupType.ForgotPasswordPopup))
            {
                popup = ScreensManager.Instance.InstantiatedPopups[EPopupType.ForgotPasswordPopup];
            }
            else
            {
                popup = ScreensManager.Instance.CreatePopup(EPopupType.ForgotPasswordPopup, EPopupLayer.UI, false);
            }

            if (popup != null)
            {
                popup.SetCallback(popupCloseCallBack);
                popup.Show();
            }
        }
    }

	/// <summary>
	/// Removes every stack entry for the screen, then either destroys it and drops it from the
	/// cache, so the next ShowScreen builds a fresh one, or just hides it. The screen left on top
	/// is not reshown here.
	/// </summary>
	public static void RemoveScreen( EScreenType screen, bool destroyScreen = false)
	{
		if (ScreensManager.Instance == null) {
			return;
		}

		IUIScreen screenRef = ScreensManager.Instance.InstantiatedScreens.ContainsKey (screen) ? ScreensManager.Instance.InstantiatedScreens [screen] : null;

		if (screenRef != null) {

			ScreensManager.Instance.ScreenStack.RemoveAll (item => item.Equals (screenRef));
			
			if (destroyScreen) {
				ScreensManager.Instance.InstantiatedScreens.Remove (screen);
				// The cast result is used directly, so this expects the screen component to be a
				// MonoBehaviour.
				Destroy ((screenRef as MonoBehaviour).gameObject);
			} else {
				screenRef.Hide ();
			}
		}
	}

	/// <summary>
	/// Passed on only while the map HUD exists and is visible; otherwise the call is dropped.
	/// </summary>
	public void ResourcesPanelUp(bool value)
	{
		if (this.screenHUD != null && this.screenHUD.isVisible() ) {
			this.screenHUD.ResourcesPanelUp (value);
		}
	}
	
	#region screensStackMethods

	/// <summary>
	/// Hides and pops the top, then shows the new top and calls InitAfterBack instead of Init. With
	/// the stack [A, B], B is hidden and A is shown; with only [A], A is hidden and the stack is
	/// left empty.
	/// </summary>
	public static void GoBack()
	{
		if( ScreensManager.Instance != null 
		   && ScreensManager.Instance.ScreenStack.Count > 0 )
		{
			if( ScreensManager.Instance.TopScreen != null ) {
				ScreensManager.Instance.TopScreen.Hide();
				ScreensManager.Instance.ScreenStack.RemoveAt(ScreensManager.Instance.ScreenStack.Count - 1);
				}
			if( ScreensManager.Instance.TopScreen != null ) {
				ScreensManager.Instance.TopScreen.Show();
				ScreensManager.Instance.TopScreen.InitAfterBack();
			}
		}
	}	

	/// <summary>
	/// Only the top is hidden here, relying on ShowScreen having hidden each entry beneath it.
	/// Cached screens stay built.
	/// </summary>
	public static void HideAllScreens()
	{
		if( ScreensManager.Instance != null 
		   && ScreensManager.Instance.ScreenStack.Count > 0 )
		{
			if( ScreensManager.Instance.TopScreen != null ) {
				ScreensManager.Instance.TopScreen.Hide();
			}
			EmptyStack();
		}
	}

	/// <summary>
	/// Clears the stack without hiding anything, so visible screens stay visible but GoBack and
	/// TopScreen no longer track them.
	/// </summary>
	public static void EmptyStack()
	{
		if( ScreensManager.Instance != null ) 
		{
			ScreensManager.Instance.ScreenStack.Clear();
		}
	}

	#endregion 
    
	/// <summary>
	/// The alert always goes on the UI layer canvas.
	/// </summary>
	public static void CreateMaintenanceAlert()
	{
		if( ScreensManager.Instance != null ) 
		{
            Canvas popupCanvas = ScreensManager.Instance.PopupsCanvases.Find(x => x.layer == EPopupLayer.UI).popupsCanvas;
            MaintenanceAlert.Create(popupCanvas.transform as RectTransform);
		}
	}

	/// <summary>
	/// Returns null if the type is already cached, has no prefab entry, or its prefab lacks an
	/// IUIScreen component. Otherwise it instantiates the prefab under WorkingCanvas, keeping its
	/// local transform, and registers it.
	/// </summary>
	private IUIScreen CreateScreen( EScreenType screen )
	{
		if( !ScreensManager.Instance.InstantiatedScreens.ContainsKey(screen) ) 
		{
            ScreenData screenData = Screens.ScreenPrefabs.Find(item => item.ScreenType == screen);

			if(screenData != null && screenData.PrefabObject.GetComponent<IUIScreen>() != null)
			{
                GameObject screenGameObject = Instantiate(screenData.PrefabObject, WorkingCanvas.transform, false);

                if(screenGameObject != null)
				{
                    IUIScreen screenRef = screenGameObject.GetComponent<IUIScreen>();
					
					screenGameObject.transform.SetParent(WorkingCanvas.transform);
					this.InstantiatedScreens.Add(screen, screenRef);

					return screenRef;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// With ignoreInstantiated, the popup is built fresh and never cached. Without it, a type that
	/// is already cached yields null, so callers look in the cache first.
	/// </summary>
	private IngamePopup CreatePopup( EPopupType popup, 
        EPopupLayer popupLayer = EPopupLayer.UI, 
        bool ignoreInstantiated = false)
	{
        Canvas popupCanvas = PopupsCanvases.Find(x => x.layer == popupLayer).popupsCanvas;

        if (ignoreInstantiated || !ScreensManager.Instance.InstantiatedPopups.ContainsKey(popup))
		{
            PopupData popupData = Screens.PopupPrefabs.Find(item => item.PopupType == popup);

			if(popupData != null && popupData.PrefabObject.GetComponent<IngamePopup>() != null)
			{
				GameObject popupGameObject = Instantiate(popupData.PrefabObject, popupCanvas.transform, false);

				if(popupGameObject != null)
				{
					IngamePopup popupRef = popupGameObject.GetComponent<IngamePopup>();

					popupGameObject.transform.SetParent(popupCanvas.transform);

					if(!ignoreInstantiated) this.InstantiatedPopups.Add(popup, popupRef);

					return popupRef;
				}
			}
		}

		return null;
	}

    /// <summary>
    /// Same build rules as CreateScreen. The prefab is checked for IUIPanel, but the IngamePanel
    /// component is what gets cached and returned.
    /// </summary>
    private IUIPanel CreatePanel(EPanelType panel)
    {
        if (!ScreensManager.Instance.InstantiatedPanels.ContainsKey(panel))
        {
            PanelData panelData = Screens.PanelPrefabs.Find(item => item.PanelType == panel);
            
            if (panelData != null && panelData.PrefabObject.GetComponent<IUIPanel>() != null)
            {
                GameObject panelGameObject = Instantiate(panelData.PrefabObject, WorkingCanvas.transform, false);

                if (panelGameObject != null)
                {
                    IngamePanel panelRef = panelGameObject.GetComponent<IngamePanel>();

                    panelGameObject.transform.SetParent(WorkingCanvas.transform);
                    this.InstantiatedPanels.Add(panel, panelRef);

                    // The last sibling draws after the other children of WorkingCanvas, so a new
                    // panel renders over screens built before it.
                    panelRef.gameObject.transform.SetAsLastSibling();

                    return panelRef;
                }
            }
        }

        return null;
    }

	/// <summary>
	/// Builds the map HUD once under hudCanvas and stores it. Returns null if the HUD already
	/// exists or the prefab lacks an IUIScreen component.
	/// </summary>
	private IUIScreen CreateHUD()
	{
		if (ScreensManager.Instance.screenHUD == null)
		{
            GameObject hudGameObject = Screens.prefabHUD;

			if(hudGameObject != null && hudGameObject.GetComponent<IUIScreen>() != null)
			{
				GameObject screen = Instantiate(hudGameObject, hudCanvas.transform, false);
				
				if(screen != null){
					MapUI hudRef = screen.GetComponent<MapUI>();

					screen.transform.SetParent(hudCanvas.transform);
					screenHUD = hudRef;
					
					return hudRef;
				}
			}
		}
		
		return null;
	}
    
    /// <summary>
    /// Same as CreateHUD, for the battle HUD.
    /// </summary>
    private IUIScreen CreateBattleFieldHUD()
    {
        if (battleHUD == null)
        {
            GameObject hudGameObject = Screens.prefabBattleHUD;

            if (hudGameObject != null && hudGameObject.GetComponent<IUIScreen>() != null)
            {
                GameObject screen = Instantiate(hudGameObject, hudCanvas.transform, false);

                if (screen != null)
                {
                    BattleFieldUI hudRef = screen.GetComponent<BattleFieldUI>();

                    screen.transform.SetParent(hudCanvas.transform);
                    battleHUD = hudRef;

                    return hudRef;
                }
            }
        }

        return null;
    }

	#endregion

	#region accesmethods
	/// <summary>
	/// True if any stacked screen is visible, not only the top one.
	/// </summary>
	public bool HasOpenedWindows()
	{
		return ( this.ScreenStack.Exists( x => x.isVisible() ));
	}

    /// <summary>
    /// Finds the top screen's key by scanning the cache for the same reference. Returns Unknown
    /// when the stack is empty or the top screen is hidden.
    /// </summary>
    public EScreenType GetCurrentOpenedScreenType()
    {
        IUIScreen currentScreen = TopScreen;
        if (currentScreen != null && currentScreen.isVisible())
        {
            foreach (var pair in InstantiatedScreens)
            {
                if (pair.Value == currentScreen)
                {
                    return pair.Key;
                }
            }
        }

        return EScreenType.Unknown;
    }
    #endregion
}
