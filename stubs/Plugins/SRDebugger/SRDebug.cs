// Stand-in for SRDebugger (the in-game debug panel): the library is not available here; a plain stand-in whose panel is never drawn.
namespace SRDebugger
{
    public delegate void SROptionsPropertyChanged(object sender, string propertyName);

    public class DebugService
    {
        internal DebugService()
        {
        }

        public bool IsDebugPanelVisible { get; private set; }

        public void ShowDebugPanel()
        {
            IsDebugPanelVisible = true;
        }

        public void HideDebugPanel()
        {
            IsDebugPanelVisible = false;
        }
    }
}

public static class SRDebug
{
    // Null until Init(), as in SRDebugger.
    public static SRDebugger.DebugService Instance { get; private set; }

    public static void Init()
    {
        if (Instance == null)
        {
            Instance = new SRDebugger.DebugService();
        }
    }
}
