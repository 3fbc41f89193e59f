/*
 * Drives the matchmaking screen. While it is shown, it listens for match updated, found and
 * not-found messages and fills one MatchmakingItem per participant container. Slot 0 holds the
 * local player, and each newly seen participant takes the next slot, counted by joinedNumber. When
 * a match is found, the message is stored in GameData and the screen moves to combat preparation,
 * either at once or after the configured delay. A failed search or a back press unwinds the
 * screens, and back also cancels the pending battle.
 */
using GameSparks.Api.Messages;
using GameSparks.Core;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class MatchmakingUI : IngameScreen
{
    [SerializeField] protected ScreenHeaderPanel header;
    [SerializeField] protected Settings settings;
    [SerializeField] protected GameObject icon;
    [SerializeField] protected MatchmakingItem participantPrefab;
    [SerializeField] protected Transform container;
    [SerializeField] protected List<Transform> participantContainers = new List<Transform>();

    protected List<MatchmakingItem> participants = new List<MatchmakingItem>();
    protected Coroutine delayRoutine;
    protected int joinedNumber = 1;

    public override void Hide()
    {
        var gsm = GameSparksManager.Instance;
        // Removes the same three handlers that Show adds, so messages arriving after the screen is
        // hidden don't touch the slots.
        gsm.MatchFoundListener -= OnMatchFound;
        gsm.MatchUpdatedListener -= OnMatchUpdated;
        gsm.MatchNotFoundListener -= OnMatchNotFound;
        base.Hide();
    }

    public override void Show()
    {
        var gsm = GameSparksManager.Instance;
        // Handlers are added on every Show and removed on every Hide, so the two calls must stay
        // paired or each message would reach a handler more than once.
        gsm.MatchFoundListener += OnMatchFound;
        gsm.MatchUpdatedListener += OnMatchUpdated;
        gsm.MatchNotFoundListener += OnMatchNotFound;
        InitParticipants();
        base.Show();
    }

    void OnMatchUpdated(MatchUpdatedMessage message)
    {
        Debug.Log(message.JSONString);
        foreach (var data in message.Participants)
        {
            // Skips participants whose Id already matches a filled slot, so repeated updates
            // listing the same players don't take extra slots.
            if (!participants.Exists(x => x.playerObject != null && x.playerObject.Id == data.Id))
                ShowNewPlayer(new Talnotor.DataTemplates.BasePlayerProfile(data.BaseData));
        }
    }
    
    void OnMatchFound(MatchFoundMessage message)
    {
        GameData.Instance.matchMessage = message;

        // All is used only to visit every participant; the lambda always returns true, so none are
        // skipped.
        message.Participants.All(x => {
            if (!participants.Exists(y => y.playerObject != null && y.playerObject.Id == x.Id))
            {
                ShowNewPlayer(new Talnotor.DataTemplates.BasePlayerProfile(x.BaseData));
            }
            return true;
        });

        if (settings.MatchmakingCompletionDelay > 0) {
            // While delayRoutine is set, a second match-found message during the delay does not
            // start a second transfer.
            if (delayRoutine == null) {
                delayRoutine = StartCoroutine(DelayedTransfer(() =>
                {
                    ScreensManager.ShowScreen(EScreenType.CombatPreparationScreen);
                }));
            }
        }
        else
            ScreensManager.ShowScreen(EScreenType.CombatPreparationScreen);
    }

    void InitParticipants()
    {
        // Items are created once per container. When enough already exist, they are reused and
        // only their state is reset below.
        if (participants.Count < participantContainers.Count)
        {
            participants.Clear();
            participantContainers.ForEach((x) =>
            {
                var item = GameObject.Instantiate(participantPrefab, x);
                participants.Add(item);
                item.transform.localScale = Vector3.one;
            });
        }
        // The container stays hidden while the slots are reset and is shown again at the end.
        container.gameObject.SetActive(false);
        joinedNumber = 1;
        if (participants.Count > 0)
        {
            participants[0].transform.parent.gameObject.SetActive(true);
            participants[0].Set(GameData.MyProfile);
            participants[0].SetAwaiting(false);
            participants[0].SetReady(true);
        }
		// The default is 4 slots, and OneVsOne uses 2. For example, with four containers in
		// OneVsOne, slot 1 awaits a player while slots 2 and 3 are hidden.
		var participantsCount = 4;
		switch (GameData.Instance.selectedDuelMode) 
		{
		case ERTBattleMode.OneVsOne:
			participantsCount = 2;
			break;
		case ERTBattleMode.TwoVsTwo:
			participantsCount = 4;
			break;
		}
        for (int i = 1; i < participants.Count; i++)
        {
            participants[i].Set(null);
            participants[i].SetReady(false);
			if (i < participantsCount)
            {
                participants[i].transform.parent.gameObject.SetActive(true);
                participants[i].SetAwaiting(true);
            } else
            {
                participants[i].SetAwaiting(false);
                participants[i].transform.parent.gameObject.SetActive(false);
            }
        }
        container.gameObject.SetActive(true);
    }

    void OnMatchNotFound(MatchNotFoundMessage msg)
    {
        ScreensManager.RemoveScreen(EScreenType.DuelScreen);
        ScreensManager.RemoveScreen(EScreenType.ChoosingTeamScreen);
        ScreensManager.RemoveScreen(EScreenType.CombatPreparationScreen);
        ScreensManager.RemoveScreen(EScreenType.ChooseDuellingFriendScreen);
        GoBackAll();
        // The matchmaking screen itself is removed only after GoBackAll has navigated away.
        ScreensManager.RemoveScreen(EScreenType.MatchmakingScreen);
	}

    void ShowNewPlayer(BasePlayerProfile p)
    {
        if (p != null)
        {
            // joinedNumber starts at 1 because slot 0 holds the local player, and each shown
            // player advances it by one.
            participants[joinedNumber].Set(p);
            participants[joinedNumber].SetAwaiting(false);
            participants[joinedNumber].SetReady(true);
            joinedNumber++;
        }
    }
    
    public override void GoBack()
    {
        // The pending search for the selected mode is cancelled before leaving the screen.
        GameSparksManager.Instance.CancelPvPBattle(GameData.Instance.selectedDuelMode);
        base.GoBack();
    }

    IEnumerator DelayedTransfer(Action callback = null)
    {
        yield return new WaitForSeconds(settings.MatchmakingCompletionDelay);
        callback.SafeInvoke();
        // Clearing the field after the callback lets a later match-found message schedule a new
        // transfer.
        delayRoutine = null;
    }

    protected override void Awake()
    {
        base.Awake();
        header.Header.Set(LocalizationManager.GetLocalizedString("screen.combatpreparation.title"), icon);
        header.onBack.AddListener(GoBack);
    }
}
