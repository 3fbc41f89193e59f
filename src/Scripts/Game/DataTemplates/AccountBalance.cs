/*
 * Holds the player's amounts of five currencies and refreshes them from the server. Update asks
 * GameSparksManager for the balance, and Parse passes each known currency through CheckAndSet.
 * onChanged fires once per Parse, and only when at least one amount changed. Currencies missing
 * from the initial dictionary are never stored: SetBalance ignores them and GetBalance reports 0.
 */
using GameSparks.Core;
using Talnotor.Extensions;
using Talnotor.Extensions.GSHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Talnotor.DataTemplates
{
    public class AccountBalance
    {
        public AccountBalance()
        {
        }

        #region Events
        /// Events
        public event Action<AccountBalance> onChanged;
        /// End of events
        #endregion

        #region Fields
        /// Balance data
        protected Dictionary<ECurrencyType, long> balance = new Dictionary<ECurrencyType, long> {
            { ECurrencyType.Nova, 0 },
            { ECurrencyType.Utri, 0 },
            { ECurrencyType.Amel, 0 },
			{ ECurrencyType.Onry, 0 },
			{ ECurrencyType.Drec, 0 }
		};
        /// End of fields
        #endregion

        #region Properties
        /// Properties

        public long Novas
        {
            get { return GetBalance(ECurrencyType.Nova); }
        }
        public long Utrian
        {
            get { return GetBalance(ECurrencyType.Utri); }
        }
        public long Amelinium
        {
            get { return GetBalance(ECurrencyType.Amel); }
        }
        public long Onryx
        {
            get { return GetBalance(ECurrencyType.Onry); }
        }
        public long Drecium
        {
            get { return GetBalance(ECurrencyType.Drec); }
        }

        /// End of properties
        #endregion

        #region Public interface
        /// Public interface
        public virtual void SetBalance(ECurrencyType type, long value)
        {
            if (balance.ContainsKey(type))
            {
                // Zero and negative inputs both store 0, so -25 becomes 0.
                balance[type] = (value <= 0) ? 0 : value;
            }
        }

        public virtual long GetBalance(ECurrencyType type)
        {
            return (balance.ContainsKey(type)) ? balance[type] : 0;
        }

        public virtual void Parse(GSData data)
        {
            if (data != null)
            {
                try
                {
                    bool changed = false;

                    // The index loop with ElementAt starts a new enumeration on each step, so
                    // values written by CheckAndSet don't disturb an enumerator that is still in
                    // use.
                    for (int i = 0; i < balance.Keys.Count; i++)
                    {
                        ECurrencyType key = balance.Keys.ElementAt(i);
                        // CheckAndSet sits on the left of || so it runs for every currency even
                        // after changed is true. The current amount is passed as the default, so a
                        // currency missing from data counts as unchanged.
                        changed = CheckAndSet(key, data.GetBalance(key, balance[key])) || changed;
                    }

                    if (changed)
                    {
                        onChanged.SafeInvoke(this);
                    }
                }
                catch (Exception exc)
                {
                    // A parse error is only logged: amounts set before the failure stay, and
                    // onChanged is not raised.
                    Debug.LogWarning(exc);
                }
            }
        }

        public void Update(System.Action onUpdate = null)
        {
            GameSparksManager.GetAccountBalance(new System.Action<GSData>(x =>
            {
                Parse(x);

                onUpdate.SafeInvoke();
            }));
        }

        protected bool CheckAndSet(ECurrencyType type, long newValue)
        {
            // Example: with 100 stored, a new value of 150 returns true and stores 150, while a
            // new value of 100 returns false and writes nothing.
            bool result = GetBalance(type) != newValue;
            if (result)
            {
                SetBalance(type, newValue);
            }

            return result;
        }

        /// End of public interface
        #endregion
    }
}
