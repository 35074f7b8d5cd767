namespace DorreMex.Framework.Localization
{
    /// <summary>
    /// Languages with a localization file; the name is the file name under
    /// Resources/Localization.
    /// </summary>
    public enum LocalizationLanguage
    {
        ENG,
        FRA,
        ITA,
        GER,
        SPA
    }
}
