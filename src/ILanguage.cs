/// <summary>
/// Contract for a language source: a Prefix and a lookup from a text key to its translated string.
/// </summary>
public interface ILanguage
{
    string Prefix { get; }

    string GetString(string key);
}
