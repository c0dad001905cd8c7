namespace BootstrapperApp.Model
{
    /// <summary>
    /// The wizard's languages; a value is also the message published when the language changes.
    /// </summary>
    public enum Language
    {
        English,
        German,
        Portuguese,
        Chinese,
        Russian,
        French,
        Spanish,
        SpanishLatinAmerica,
        Italian,
        Turkish,
        Polish,
        Ukrainian
    }
}
