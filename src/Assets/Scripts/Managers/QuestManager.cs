/*
 * Keeps a local list of active quests in step with a GameSparks backend. On Start it waits for
 * GameSparksManager to exist, subscribes to its script messages, and fetches the quest list either
 * at once or after login. Full fetches reconcile the list in place, while added, updated and done
 * messages patch one entry and raise the matching callback with a one-element list.
 */
using System;
using Talnotor.DataTemplates.Quests;
using Talnotor.Extensions;
using GameSparks.Api.Messages;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Core;
using Talnotor.Responses.Quests;
using UnityEngine;

public class QuestManager : MonoBehaviour
{
    /// <summary>
    /// OnMessage acts only on these extension codes and ignores any other message.
    /// </summary>
    private static readonly IList<string> AcceptableMessages = new List<string> {"QUEST_ADDED_MESSAGE", "QUEST_DONE_MESSAGE", "QUEST_UPDATED_MESSAGE"};

    public static QuestManager Instance { get; private set; }

    public Action<List<Quest>> onQuestUpdated;
    public Action<List<Quest>> onQuestCompleted;
    public Action<List<Quest>> onQuestAdded;

    public List<Quest> ActiveQuests = new List<Quest>();

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Destroy(this) removes only this duplicate component, not its GameObject.
            Destroy(this);
        }
    }

    private void Start()
    {
        StartCoroutine(WaitForGameSparks(Init));
    }

    private void OnDestroy()
    {
        if (GameSparksManager.Instance != null)
        {
            GameSparksManager.Instance.MessageListener -= OnMessage;
        }
        // Runs even when Init never subscribed, because removing a handler that was never added
        // does nothing.
        GameSparksManager.OnLogin -= OnLogin;
    }

    protected void Init()
    {
        GameSparksManager.Instance.MessageListener += OnMessage;

        if (GameSparksManager.IsLogged)
        {
            GetActiveQuests();
        }
        else
        {
            GameSparksManager.OnLogin += OnLogin;
        }
    }

    private void OnLogin()
    {
        GetActiveQuests();
    }

    /// <summary>
    /// onGet receives the ActiveQuests list itself after reconciliation, so later changes to that
    /// list are visible to the caller.
    /// </summary>
    public void GetActiveQuests(Action<List<Quest>> onGet = null)
    {
        GameSparksManager.Instance.GetActiveQuests(x =>
        {
            OnGetQuests(x.rawQuests);

            onGet.SafeInvoke(ActiveQuests);
        });
    }

    /// <summary>
    /// Quests still on the server are reparsed in place and their raw entry removed, missing ones
    /// are dropped, and leftover raw entries become new quests; for example local {A,B} and raw
    /// {B,C} give B reparsed, A removed, C added. The caller's rawQuests list is emptied of matched
    /// entries.
    /// </summary>
    private void OnGetQuests(List<GSData> rawQuests)
    {
        var removed = new List<Quest>();
        ActiveQuests.ForEach(x =>
        {
            GSData raw = rawQuests.Find(y => y.GetString("id").Equals(x.Id));

            if (raw != null)
            {
                rawQuests.Remove(raw);
                x.Parse(raw);
            }
            else
            {
                removed.Add(x);
            }
        });
        
        // Removal waits until the ForEach above ends, because a list may not be changed during its
        // own ForEach.
        removed.ForEach(x => ActiveQuests.Remove(x));

        rawQuests.ForEach(x => ActiveQuests.Add(new Quest(x)));
    }

    private IEnumerator WaitForGameSparks(Action cb)
    {
        while (GameSparksManager.Instance == null)
        {
            // Polls once per fixed-update step.
            yield return new WaitForFixedUpdate();
        }

        cb.SafeInvoke();
    }

    protected virtual void OnMessage(ScriptMessage msg)
    {
        if (AcceptableMessages.Contains(msg.ExtCode))
        {
            var quest = new Quest(msg.Data);

            if (quest != null)
            {
                Quest current = GetQuest(quest.Id);

                switch (msg.ExtCode)
                {
                    case "QUEST_UPDATED_MESSAGE":
                        if (current != null) current.Parse(msg.Data);

                        // An unknown quest is passed to listeners but not added to ActiveQuests.
                        onQuestUpdated.SafeInvoke(new List<Quest> { current ?? quest });
                        break;
                    case "QUEST_DONE_MESSAGE":
                        if (current != null) current.Parse(msg.Data);

                        onQuestCompleted.SafeInvoke(new List<Quest> { current ?? quest });
                        break;
                    case "QUEST_ADDED_MESSAGE":
                        // A known id is not added twice, and the existing quest is passed without
                        // reparsing.
                        if (current == null) ActiveQuests.Add(quest);

                        onQuestAdded.SafeInvoke(new List<Quest> { current ?? quest });
                        break;
                }
            }
        }
    }

    public Quest GetQuest(string questId)
    {
        return ActiveQuests.Find(x => x.Id.Equals(questId));
    }
}
