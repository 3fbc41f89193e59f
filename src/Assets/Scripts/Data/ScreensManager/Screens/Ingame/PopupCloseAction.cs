public delegate void PopupCloseAction(bool result);

public delegate void MutliBtnPopupCloseAction(IngamePopup.BtnClicked btn);
