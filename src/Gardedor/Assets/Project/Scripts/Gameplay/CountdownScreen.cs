namespace Talnotor.UI
{
    // Shell: the countdown before the first turn; for now it only removes itself when the time is up.
    public class CountdownScreen : BasicWaitingScreen
    {
        public void RunCountdown(int seconds, bool isMyTurn)
        {
            StartTimeout(seconds, ManualHide);
        }
    }
}
