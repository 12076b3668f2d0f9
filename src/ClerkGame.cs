/*
 * Keeps the current language and its ID-to-text table as static state. The table is loaded from a
 * Resources text asset on the first lookup or on a language switch, after which subscribers are
 * notified and the choice is passed to Game.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class ClerkGame : MonoBehaviour
{
    private static string[] languages = {"en", "ru", "fr", "de", "ne", "es", "pl", "ua"};
    private static string path = "Localization/";

    private static string currentLanguage = string.Empty;
    private static Dictionary<int, string> Localization = new Dictionary<int, string>();

    public static event System.Action LanguageChanged;

    public static string[] Languages { get { return languages; } }

    public static void SetNextLanguage()
    {
        SetLanguage(GetNextLanguage());
    }

    public static bool SetLanguage(string language)
    {
        // Asking for the language already set does nothing, yet true is still returned.
        if (currentLanguage != language)
        {
            LoadLanguage(language);
            // The table is loaded before the event fires, so handlers that call GetText already
            // read the new language.
            if (null != LanguageChanged) LanguageChanged();
            Game.SetLanguage(language);
        }
        return true;
    }

    public static string GetText(int ID)
    {
        // An empty table means nothing is loaded yet, so the language stored in Game is loaded
        // first.
        if (Localization.Count == 0)
        {
            currentLanguage = Game.GetLanguage();
            LoadLanguage(currentLanguage);
        }
        if (Localization.ContainsKey(ID) && Localization[ID] != null) return Localization[ID];
        return "## NOT FOUND ##";
    }

    public static void LoadLanguage(string language)
    {
        TextAsset txt = Resources.Load<TextAsset>(path + language);
        Localization = Serializer.Deserialize(new MemoryStream(txt.bytes));
        currentLanguage = language;
    }

    public static string GetCurrentLanguage()
    {
        if (Localization.Count == 0)
        {
            currentLanguage = Game.GetLanguage();
            LoadLanguage(currentLanguage);
        }
        return currentLanguage;
    }

    public static string GetNextLanguage()
    {
        for (int i=0, c=languages.Length; i < c; i++)
        {
            // The index wraps around: after "ua" at index 7, (7+1)%8 gives 0, which is "en"; an
            // unknown current language also falls through to "en".
            if (languages[i] == currentLanguage) return languages[(i+1)%c];
        }
        return languages[0];
    }
}
