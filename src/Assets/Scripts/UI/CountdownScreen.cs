using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Talnotor.UI
{
    // The countdown before the first turn: the seconds left and who moves first; it removes itself when the time is up.
    public class CountdownScreen : BasicWaitingScreen
    {
        [SerializeField]
        private Text countdownText;

        public void RunCountdown(int seconds, bool isMyTurn)
        {
            SetMessage(isMyTurn ? "You move first" : "Opponent moves first");
            StartCoroutine(Countdown(seconds));
        }

        /// <summary>
        /// Counts down to 1, one second per number. For example, 3 shows 3, 2, 1, then hides after
        /// 3 seconds. Zero or less hides at once.
        /// </summary>
        private IEnumerator Countdown(int seconds)
        {
            for (int i = seconds; i > 0; i--)
            {
                countdownText.text = i.ToString();
                yield return new WaitForSeconds(1f);
            }
            ManualHide();
        }
    }
}
