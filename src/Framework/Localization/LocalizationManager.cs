using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DorreMex.Framework.PatternsAndStructures;

namespace DorreMex.Framework.Localization
{
    /// <summary>
    /// Singleton object that manages loading and actually returning localized text
    /// Has to be on a prefab in the preloaded scene, as it will be used by other components at some point
    /// Very straightforward so far
    /// </summary>
    public class LocalizationManager : SingletonMonoBehaviour<LocalizationManager>
    {
        /// <summary>
        /// Not read anywhere; Awake chooses from the system language alone.
        /// </summary>
        [Header("Debug")]
        public LocalizationLanguage m_DebugLanguage = LocalizationLanguage.ENG;
        [Header("Enabled languages")]
        public bool m_FRA = false;
        public bool m_ITA = false;
        public bool m_GER = false;
        public bool m_SPA = false;


        private LocalizationLanguage m_CurrentLanguage;
        private LocalizationFile m_CurrentLocalization;
        private List<LocalizedText> m_Texts = new List<LocalizedText>();
        private bool m_InitialLoadingDone = false;

        /// <summary>
        /// The language is picked from the device: English when the device language is not French,
        /// German, Italian or Spanish, or when that language's toggle is off.
        /// </summary>
        public void Awake()
        {
            LocalizationLanguage lang = LocalizationLanguage.ENG;
            switch (Application.systemLanguage)
            {
                case SystemLanguage.English:
                    lang = LocalizationLanguage.ENG;
                    break;
                case SystemLanguage.French:
                    if (m_FRA) { lang = LocalizationLanguage.FRA; }
                    break;
                case SystemLanguage.German:
                    if (m_GER) { lang = LocalizationLanguage.GER; }
                    break;
                case SystemLanguage.Italian:
                    if (m_ITA) { lang = LocalizationLanguage.ITA; }
                    break;
                case SystemLanguage.Spanish:
                    if (m_SPA) { lang = LocalizationLanguage.SPA; }
                    break;
                default:
                    lang = LocalizationLanguage.ENG;
                    break;
            }
            // A first call always loads, because m_InitialLoadingDone is still false.
            SetLocalizationLanguage(lang);
        }

        /// <summary>
        /// Adds a text for immediate localization (and future relocalizations)
        /// </summary>
        /// <param name="text">The text</param>
        public void RegisterText(LocalizedText text)
        {
            m_Texts.Add(text);
            // Text registered before the first load stays unset here and is filled in when
            // SetLocalizationLanguage calls LocalizeAllTexts.
            if (m_InitialLoadingDone) { text.Localize(); }
        }
        /// <summary>
        /// Removes a text from the list of 'dynamico-localized' texts
        /// </summary>
        /// <param name="text">The text to remof</param>
        public void UnregisterText(LocalizedText text) { m_Texts.Remove(text); }

        /// <summary>
        /// Replaces any "%VARIABLE_NAME%" by the proper variable value in the text
        /// </summary>
        /// <param name="text">Raw untreated text</param>
        /// <param name="variables">Variables</param>
        /// <returns>The variable-less text</returns>
        private string Variablize(string text, Dictionary<string, string> variables)
        {
            // Keys are replaced in dictionary order, so a value that contains another "%KEY%" can
            // be replaced again by a later key.
            foreach (KeyValuePair<string, string> kvp in variables)
            {
                text = text.Replace("%" + kvp.Key + "%", kvp.Value);
            }
            return text;
        }

        /// <summary>
        /// Transforms text using a given case
        /// </summary>
        /// <param name="text">Text to transform</param>
        /// <param name="textCase">Case to apply</param>
        /// <returns>Treated text</returns>
        private string ApplyCase(string text, LocalizationCase textCase)
        {
            switch (textCase)
            {
                case LocalizationCase.Capitalize:
                    // Substring(0, 1) throws on an empty string, so an empty entry with Capitalize
                    // fails; "hELLO wORLD" becomes "Hello world".
                    text = text.Substring(0, 1).ToUpper() + text.Substring(1).ToLower();
                    break;
                case LocalizationCase.LowerCase:
                    text = text.ToLower();
                    break;
                case LocalizationCase.UpperCase:
                    text = text.ToUpper();
                    break;
                case LocalizationCase.Keep:
                default:
                    break;
            }
            return text;
        }

        /// <summary>
        /// Forces relocalization of all registered texts with the current language
        /// </summary>
        public void LocalizeAllTexts()
        {
            // Indexed loop over the live list; a Localize call that registers or unregisters a
            // text changes the count during the pass.
            for (int i = 0; i < m_Texts.Count; ++i)
            {
                m_Texts[i].Localize();
            }
        }
        /// <summary>
        /// Returns a localized text according to textID and settings
        /// </summary>
        /// <param name="textId">ID of the text</param>
        /// <returns>The version of the text using the appropriate language</returns>
        public string Localize(string textId) { return m_CurrentLocalization.GetStringByID(textId); }

        /// <summary>
        /// Returns a localized text according to textID and settings, modifying its case
        /// </summary>
        /// <param name="textId">ID of the text</param>
        /// <param name="textCase">Case to apply</param>
        /// <returns>The version of the text using the appropriate language</returns>
        public string Localize(string textId, LocalizationCase textCase)
        {
            return ApplyCase(Localize(textId), textCase);
        }
        /// <summary>
        /// Returns a localized, variablized text according to textID, variable names and variables values
        /// </summary>
        /// <param name="textId">ID of the text</param>
        /// <param name="variables">Variables</param>
        /// <returns>The version of the text using the appropriate language with variables replaced by their values</returns>
        public string Localize(string textId, Dictionary<string, string> variables) { return Variablize(Localize(textId), variables); }
        /// <summary>
        /// Returns a localized, variablized text according to textID, variable names, variables values and text case
        /// </summary>
        /// <param name="textId">ID of the text</param>
        /// <param name="variables">Variables</param>
        /// <param name="textCase">Case to apply</param>
        /// <returns>The version of the text using the appropriate language with variables replaced by their values and letter case modified</returns>
        public string Localize(string textId, Dictionary<string, string> variables, LocalizationCase textCase) { return ApplyCase(Variablize(Localize(textId), variables), textCase); }

        /// <summary>
        /// Returns the correct Localization file name, depending on the language
        /// </summary>
        /// <param name="l">Language to load</param>
        /// <returns>Localization file name</returns>
        public static string GetLocalizationFileLocation(LocalizationLanguage l)
        {
            // An editor asset path, built from the enum name, that matches the Resources.Load path
            // used below.
            return "Assets/FrameworkSettings/Resources/Localization/" + l.ToString() + ".asset";
        }
        /// <summary>
        /// Changes current language and loads its localization file
        /// </summary>
        /// <param name="l">New language</param>
        public void SetLocalizationLanguage(LocalizationLanguage l)
        {
            // Reloads only on the first call or when the language really changes, so asking again
            // for the current language costs nothing.
            if (!m_InitialLoadingDone || m_CurrentLanguage != l)
            {
                // Only unload if it exists, e.g. not first time in the game
                if (m_CurrentLocalization != null) { Resources.UnloadAsset(m_CurrentLocalization); }
                m_CurrentLocalization = GetLocalizationFile(l);
                m_CurrentLanguage = l;
                m_InitialLoadingDone = true;
                // Pushes the new language into every registered text right away.
                LocalizeAllTexts();
            }
        }
        [Framework.EditorTools.EnumAction(typeof(LocalizationLanguage))]
        public void SetLocalizationLanguage(int i)
        {
            // The int is cast straight to the enum; a value outside it loads a file named after
            // the number.
            SetLocalizationLanguage((LocalizationLanguage)i);
        }
        /// <summary>
        /// Retrieves current localization language
        /// </summary>
        /// <returns>Current localization language</returns>
        public LocalizationLanguage GetCurrentLanguage() { return m_CurrentLanguage; }

        /// <summary>
        /// Loads the proper file from the Localization folder
        /// </summary>
        /// <param name="l">Language</param>
        /// <returns>Localization file</returns>
        private LocalizationFile GetLocalizationFile(LocalizationLanguage l)
        {
            // Resources path "Localization/<ENUM NAME>"; a missing file gives null, and later
            // Localize calls then throw NullReferenceException.
            return (LocalizationFile)Resources.Load("Localization/" + l.ToString());
        }
    }
    /// <summary>
    /// String-String Serializable dictionary
    /// </summary>
    [Serializable]
    public class LocalizationDictionary : SerializableDictionary<string, string> { }
}
