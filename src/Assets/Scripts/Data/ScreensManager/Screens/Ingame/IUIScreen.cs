public interface IUIScreen
{
    void Show();
    void Hide();
    void Init();
    void InitAfterBack();
    void ManualHide();
    bool isVisible();
}
