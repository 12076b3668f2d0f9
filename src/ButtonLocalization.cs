/*
 * Shows localized text on a UI Text, filling it from the stored ID at start and again each time
 * the language-changed event fires.
 */
using UnityEngine;

public class ButtonLocalization : MonoBehaviour
{
    public UnityEngine.UI.Text textHolder;
    public int localizationID;

    public void SetLocalizationID(int locid = -1)
    {
        // Passing -1 keeps the current ID and only refreshes the text.
        if (locid != -1) localizationID = locid;

        OnLanguageChanged();
    }
    // Use this for initialization
    protected void Start()
    {
        ClerkGame.LanguageChanged += new System.Action(OnLanguageChanged);
        if (null == textHolder) textHolder = GetComponentInChildren<UnityEngine.UI.Text>();

        OnLanguageChanged();
    }

    protected void OnLanguageChanged()
    {
        // An ID of zero or a missing Text leaves the text unchanged.
        if (localizationID != 0 && textHolder != null) textHolder.text = ClerkGame.GetText(localizationID);
    }
}
