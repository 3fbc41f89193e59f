/*
 * Client-side view of the player's portal: activated and locked flags plus the id of its portal
 * quest, fetched from the server through GameSparksManager. State is requested when the object is
 * built, or at login if the player is not logged in yet. OnGetPortalState copies the reply and
 * raises onStateChanged only when something changed. Activate asks the server to activate the
 * portal; on success it raises onPlayerTransfered and refreshes the state. Readiness comes from
 * the portal quest held by QuestManager.
 */
using GameSparks.Core;
using Talnotor.DataTemplates.Quests;
using Talnotor.Extensions;
using Talnotor.Extensions.GSHelpers;
using Talnotor.Requests;
using Talnotor.Responses;
using System;
using UnityEngine;

public class PortalData
{
    public PortalData()
    {
        if (GameSparksManager.IsLogged)
        {
            UpdateData(null);
        }
        else
        {
            // This handler is never removed, so state is requested again on every OnLogin event.
            GameSparksManager.OnLogin += () =>
            {
                UpdateData(null);
            };
        }
    }

    #region Events
    /// Events
    public event Action<PortalData> onStateChanged;
    public event Action<PortalData> onPlayerTransfered;
    /// End of events
    #endregion

    #region Properties
    /// Properties
    public bool IsActivated
    {
        get;
        protected set;
    }

    public bool IsLocked
    {
        get;
        protected set;
    }

    public bool IsReady
    {
        get { return GetReadiness(); }
    }

    private string portalId;
    public Quest PortalQuest
    {
        get { return QuestManager.Instance.GetQuest(portalId); }
    }
    /// End of properties
    #endregion
    #region Public interface
    /// Public interface
    public void UpdateData(Action onResponse)
    {
        GameSparksManager.Instance.GetPortalState(x =>
        {
            OnGetPortalState(x);
            onResponse.SafeInvoke();
        });
    }

    protected virtual bool GetReadiness()
    {
        Quest portal = PortalQuest;
        // Ready only when QuestManager knows the quest and it is done; a missing quest counts as
        // not ready.
        return portal != null && portal.Done;
    }

    protected virtual void OnGetPortalState(GetPortalStateResponse data)
    {
        bool triggerEventStateChanged = false;

        var o = new System.Collections.Generic.List<object>();

        if (data != null)
        {
            // Old values first, then new ones, in the order of the log placeholders {0} to {5}.
            o.AddRange(new System.Collections.Generic.List<object>() { IsActivated, IsLocked, portalId });
            o.AddRange(new System.Collections.Generic.List<object>() { data.Activated, data.Locked, data.PortalId });

            triggerEventStateChanged = IsActivated != data.Activated || IsLocked != data.Locked || portalId != data.PortalId;

            IsActivated = data.Activated;
            IsLocked = data.Locked;
            portalId = data.PortalId;
        }

        // Null data leaves this flag false, so nothing is logged or raised.
        if (triggerEventStateChanged)
        {
            CustomLog("Portal state changed. Old state: [Activated: {0}, Locked: {1}, Id: {2}]. New state: [Activated: {3}, Locked: {4}, Id: {5}]", o.ToArray());
            onStateChanged.SafeInvoke(this);
        }
    }

    public virtual void Activate(Action<bool> onResponse)
    {
        GameSparksManager.Instance.ActivatePortal(x =>
        {
            CustomLog("Activation result {0}", x.Suceeded);
            if (x.Suceeded)
            {
                onPlayerTransfered.SafeInvoke(this);
                UpdateData(null);
            }
            // onResponse runs right after the refresh request is sent, not after its reply
            // arrives.
            onResponse.SafeInvoke(x.Suceeded);
        });
    }

    protected void CustomLog(string message, params object[] args)
    {
        string str = null;
        // Without args the message skips string.Format, so any braces in it are printed as they
        // are.
        if (args != null && args.Length > 0)
        {
            str = string.Format("<color=yellow>{0}</color> {1}", GetType(), string.Format(message, args));
        }
        else
        {
            str = string.Format("<color=yellow>{0}</color> {1}", GetType(), message);
        }

        if (!string.IsNullOrEmpty(str))
        {
            Debug.Log(str);
        }
    }
    /// End of public interface
    #endregion
}
