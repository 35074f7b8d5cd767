namespace DorreMex.Framework.Localization
{
    /// <summary>
    /// Letter case LocalizationManager applies to a localized text.
    /// </summary>
    public enum LocalizationCase
    {
        Keep,
        Capitalize,
        LowerCase,
        UpperCase
    }
}
