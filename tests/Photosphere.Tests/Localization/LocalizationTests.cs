/*
 * Checks how LocalizationManager picks a language and how LocalizedText labels fill their Text
 * from it. Each test places a manager for a chosen device language, with optional language
 * switches, then places labels and reads their text as the language changes. The assertions cover
 * the fallback to English, variable substitution, case rules, escaped newlines, the error for an
 * unknown id, and labels that are destroyed or have no Text component.
 */
using System;
using System.Collections.Generic;
using DorreMex.Framework.Localization;
using Photosphere.Tests.Base;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Photosphere.Tests.Localization;

public class LocalizationTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each test.
    /// </summary>
    public LocalizationTests() { EngineLoop.Reset(); }

    /// <summary>
    /// Restores the static device language after each test so the language a test set does not
    /// carry over into later tests.
    /// </summary>
    public void Dispose() { Application.systemLanguage = SystemLanguage.English; }

    /// <summary>
    /// Sets the device language before placing the manager, so the manager sees it when it picks a
    /// language; flags lets a test turn on switches such as m_FRA.
    /// </summary>
    private static LocalizationManager Manager(SystemLanguage device, Action<LocalizationManager> flags = null)
    {
        Application.systemLanguage = device;
        return Scene.Place<LocalizationManager>("Localization", flags);
    }

    /// <summary>
    /// Returns the Text of a new LocalizedText; withText false leaves the Text out, which the last
    /// test uses to make localizing fail.
    /// </summary>
    private static Text Label(string id, LocalizationCase textCase = LocalizationCase.Keep, string name = null, bool withText = true)
    {
        LocalizedText label = Scene.Place<LocalizedText>(id, t =>
        {
            if (withText) { t.gameObject.AddComponent<Text>(); }
            t.m_TextID = id;
            t.m_Case = textCase;
            // The variable is set during setup, so the label's first localization already uses it
            // and reads "Bonjour Ana" at once.
            if (name != null) { t.SetVariable("NAME", name); }
        });
        return label.GetComponent<Text>();
    }

    [Fact]
    public void Texts_ShowTheDeviceLanguageAndFollowALanguageChange()
    {
        // The device is French and French is enabled, so FRA is chosen.
        LocalizationManager manager = Manager(SystemLanguage.French, m => m.m_FRA = true);
        Text greeting = Label("GREETING", LocalizationCase.Keep, "Ana");
        // UpperCase is applied to the looked-up title, giving "MES PHOTOS".
        Text title = Label("LIBRARY_TITLE", LocalizationCase.UpperCase);
        Assert.Equal(LocalizationLanguage.FRA, manager.GetCurrentLanguage());
        Assert.Equal("Bonjour Ana", greeting.text);
        Assert.Equal("MES PHOTOS", title.text);

        // Existing labels are localized again with no further call, and the NAME variable is kept.
        manager.SetLocalizationLanguage(LocalizationLanguage.ENG);
        Assert.Equal("Hello Ana", greeting.text);
        Assert.Equal("MY PICTURES", title.text);
        // The int overload takes the enum's numeric value.
        manager.SetLocalizationLanguage((int)LocalizationLanguage.GER);
        Assert.Equal("Hallo Ana", greeting.text);
    }

    [Fact]
    public void Language_FallsBackToEnglishUnlessTheDeviceLanguageIsEnabled()
    {
        // The device is French but French is not enabled, so the manager falls back to ENG.
        Assert.Equal(LocalizationLanguage.ENG, Manager(SystemLanguage.French).GetCurrentLanguage());
        EngineLoop.Reset();
        Assert.Equal(LocalizationLanguage.GER, Manager(SystemLanguage.German, m => m.m_GER = true).GetCurrentLanguage());
        EngineLoop.Reset();
        // Enabled languages count only when they match the device; a Japanese device gets ENG.
        Assert.Equal(LocalizationLanguage.ENG, Manager(SystemLanguage.Japanese, m => m.m_FRA = m.m_GER = true).GetCurrentLanguage());
        EngineLoop.Reset();
        // No manager is placed after this reset, yet the label still shows the English entry,
        // which is stored as "my pictures".
        Application.systemLanguage = SystemLanguage.Italian;
        Assert.Equal("my pictures", Label("LIBRARY_TITLE").text);
    }

    [Fact]
    public void Localize_AppliesVariablesThenCaseAndTurnsEscapedNewlines()
    {
        LocalizationManager manager = Manager(SystemLanguage.English);
        var vars = new Dictionary<string, string> { { "NAME", "ANA" } };
        // NAME=ANA is substituted first and LowerCase then lowers the whole result, giving "hello
        // ana".
        Assert.Equal("hello ana", manager.Localize("GREETING", vars, LocalizationCase.LowerCase));
        // Capitalize raises only the first letter, so "my pictures" becomes "My pictures".
        Assert.Equal("My pictures", manager.Localize("LIBRARY_TITLE", LocalizationCase.Capitalize));
        // The entry stores an escaped newline, and Localize turns it into a real '\n'.
        Assert.Equal("First line\nSecond line", manager.Localize("TWO_LINES"));
        // An unknown id throws a plain Exception with this message; it does not fall back to
        // another text.
        Assert.Equal("Could not find entry with id NOPE", Assert.Throws<Exception>(() => manager.Localize("NOPE")).Message);
    }

    [Fact]
    public void LabelVariablesApplyOnTheNextLocalizeAndDestroyedLabelsAreLeftAlone()
    {
        LocalizationManager manager = Manager(SystemLanguage.English, m => m.m_FRA = true);
        Text greeting = Label("GREETING", LocalizationCase.Keep, "Ana");
        LocalizedText localized = greeting.GetComponent<LocalizedText>();
        // SetVariable only stores the value, and the Text keeps "Hello Ana" until Localize runs.
        localized.SetVariable("NAME", "Bo");
        Assert.Equal("Hello Ana", greeting.text);
        localized.Localize();
        Assert.Equal("Hello Bo", greeting.text);

        Text gone = Label("LIBRARY_TITLE");
        // Unity destroys objects at the end of the frame, so a frame runs before the language
        // changes.
        UnityEngine.Object.Destroy(gone.gameObject);
        EngineLoop.RunFrame();
        manager.SetLocalizationLanguage(LocalizationLanguage.FRA);
        Assert.Equal("Bonjour Bo", greeting.text);
        // The destroyed label is skipped by the language change and keeps its English text.
        Assert.Equal("my pictures", gone.text);

        Label("LIBRARY_TITLE", withText: false);
        // The label without a Text fails while localizing; the engine loop records the error,
        // which is the only one recorded, and nothing is thrown here.
        Assert.IsType<NullReferenceException>(Assert.Single(EngineLoop.Exceptions));
    }
}
