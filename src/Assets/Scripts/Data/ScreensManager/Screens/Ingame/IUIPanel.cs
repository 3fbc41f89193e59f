public interface IUIPanel
{
    void Init();
    void Show();
    void Hide();
}
