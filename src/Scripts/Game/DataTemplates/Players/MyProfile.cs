/*
 * Profile of the logged-in player: the inherited profile data plus an account balance and a debug
 * flag. On login it sets Id, refreshes the server icons and calls Update. On logout it becomes
 * invalid again and waits for the next login. The first completed Update marks the profile valid
 * and runs the queued OnReady handlers once, and handlers added after that are called at once.
 */
using GameSparks.Core;
using Talnotor.Extensions;
using Talnotor.Extensions.GSHelpers;
using System;

namespace Talnotor.DataTemplates.Players
{
    public class MyProfile : PlayerProfile
    {
        public MyProfile() : base()
        {
            Balance = new AccountBalance();
            GameSparksManager.OnLogin += OnLogin;
            IsValid = false;
        }

        #region Events
        /// Events

        protected event Action<MyProfile> onReady;
        public event Action<MyProfile> OnReady
        {
            add
            {
                // Once the profile is valid, the handler runs at once and is not stored. The
                // remove-then-add keeps a handler from being queued twice.
                if (IsValid)
                {
                    value.SafeInvoke(this);
                }
                else
                {
                    onReady -= value;
                    onReady += value;
                }
            }

            remove
            {
                onReady -= value;
            }
        }

        /// End of events
        #endregion

        #region Properties
        /// Properties
        public bool IsValid
        {
            get;
            protected set;
        }

        public AccountBalance Balance
        {
            get;
            protected set;
        }

        public bool DebugAllowed
        {
            get;
            protected set;
        }

        /// End of properties
        #endregion

        #region Public interface
        /// Public interface
        public override void Parse(GSData data)
        {
            base.Parse(data);

            // A missing "debugAllowed" counts as false, and only true initializes SRDebug.
            DebugAllowed = data.GetBoolean("debugAllowed", false);
            if (DebugAllowed)
            {
                SRDebug.Init();
            }
        }

        public override void Update(System.Action onUpdate = null)
        {
            base.Update(new System.Action(() =>
            {
                if (!IsValid)
                {
                    IsValid = true;
                    onReady.SafeInvoke(this);
                    // Clearing the event means queued handlers run only on the first completed
                    // update after creation or after a new login.
                    onReady = null;
                }

                onUpdate.SafeInvoke();
            }));

            // The balance request is sent alongside the profile request, and readiness does not
            // wait for it.
            Balance.Update(null);
        }
        /// End of public interface
        #endregion

        #region Callbacks
        /// Callbacks
        protected virtual void OnLogin()
        {
            Id = GameSparksManager.UserId;
            Talnotor.DataTemplates.ProfileIcon.ProfileIconsManager.Instance.UpdateServerIcons();
            Update(null);

            // OnLogin is swapped for OnLogout here and back again in OnLogout, so each login in a
            // session is handled once.
            GameSparksManager.OnLogin -= OnLogin;
            GameSparksManager.onLogout += OnLogout;
        }

        protected virtual void OnLogout()
        {
            IsValid = false;
            GameSparksManager.OnLogin += OnLogin;
        }
        /// End of callbacks
        #endregion
    }
}
