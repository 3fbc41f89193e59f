/*
 * Wraps an InputField with correct and wrong icons and with text validators. Any edit hides both
 * icons, so a shown result applies only to the text it was checked against. The listener is added
 * in Awake and removed in OnDestroy. Either icon may be unset.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class RGInputField : MonoBehaviour {
    [SerializeField] private InputField inputField;
    [SerializeField] private GameObject correctIco;
    [SerializeField] private GameObject wrongIco;


    private Regex regex;

    public bool IsEmpty => string.IsNullOrEmpty(inputField.text);

    public bool Interactable {
        get { return inputField.interactable; }
        set { inputField.interactable = value; }
    }

    public string Text {
        get { return inputField.text; }
        set { inputField.text = value; }
    }

    /// <summary>
    /// Computed from the current text on every read.
    /// </summary>
    public string MD5Hash => Encryption.GetMD5Hash(Text);

    private void Awake() {
        inputField.onValueChanged.AddListener(OnValueChangedHandler);
    }

    private void OnDestroy() {
        inputField.onValueChanged.RemoveListener(OnValueChangedHandler);
    }

    public void ShowCorrectIco() {
        if (correctIco != null) {
            correctIco.SetActive(true);
        }

        if (wrongIco != null) {
            wrongIco.SetActive(false);
        }
    }

    public void ShowWrongIco() {
        if (wrongIco != null) {
            wrongIco.SetActive(true);
        }

        if (correctIco != null) {
            correctIco.SetActive(false);
        }
    }

    private void HideAllIcons() {
        HideCorrectIco();
        HideWrongIco();
    }

    private void HideCorrectIco() {
        if (correctIco != null) {
            correctIco.SetActive(false);
        }
    }

    private void HideWrongIco() {
        if (wrongIco != null) {
            wrongIco.SetActive(false);
        }
    }

    public void ClearField() {
        HideAllIcons();
        inputField.text = string.Empty;
    }

    private void OnValueChangedHandler(string value) {
        HideAllIcons();
    }

    public bool IsValidEmail() {
        // Accepts a local part that is either quoted or starts and ends with a letter or digit
        // with no two dots in a row, then @, then either a bracketed address of four dotted number
        // groups or dotted labels ending in a top label of 2 to 24 characters; case is ignored.
        const string MatchEmailPattern = @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" + @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";
        return System.Text.RegularExpressions.Regex.IsMatch(Text, MatchEmailPattern, RegexOptions.IgnoreCase);
    }

    public bool IsValidDisplayName() {
        // The text must start with a letter. Spaces are not in the allowed set, so any space
        // fails, and empty text fails.
        return System.Text.RegularExpressions.Regex.IsMatch(Text, @"^[A-Za-z][A-Za-z0-9!@#$%^&*()_+-={}:;[\]|\\/''""<>,\.\?]*$", RegexOptions.IgnoreCase);}
    public bool IsValidPassword() {
        // Needs at least one character, and every character must come from the same set as display
        // names; no leading letter is required.
        return System.Text.RegularExpressions.Regex.IsMatch(Text, @"^[A-Za-z0-9!@#$%^&*()_+-={}:;[\]|\\/''""<>,\.\?]+$", RegexOptions.IgnoreCase);
    }
}
