using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Talnotor.UI
{
    // The overlay shown while the game waits for the server: global over the whole UI, or local over one panel.
    public class BasicWaitingScreen : IngameScreen
    {
        [SerializeField]
        protected Text messageText;

        private string defaultMessage;
        private Coroutine timeoutRoutine;

        protected override void Awake()
        {
            base.Awake();
            defaultMessage = messageText != null ? messageText.text : null;
        }

        // null restores the prefab's own message.
        public void SetMessage(string message)
        {
            if (messageText != null)
            {
                messageText.text = message != null ? message : defaultMessage;
            }
        }

        public void StartTimeout(float seconds, Action onTimeout)
        {
            StopTimeout();
            if (onTimeout != null && seconds > 0)
            {
                timeoutRoutine = StartCoroutine(Timeout(seconds, onTimeout));
            }
        }

        public void StopTimeout()
        {
            if (timeoutRoutine != null)
            {
                StopCoroutine(timeoutRoutine);
                timeoutRoutine = null;
            }
        }

        private IEnumerator Timeout(float seconds, Action onTimeout)
        {
            yield return new WaitForSecondsRealtime(seconds);
            timeoutRoutine = null;
            onTimeout();
        }

        public override void Hide()
        {
            StopTimeout();
            base.Hide();
        }

        // A local overlay is gone once its owner hides it.
        public override void ManualHide()
        {
            WaitingScreenManager.RemoveLocal(this);
        }
    }
}
