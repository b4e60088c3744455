/// <summary>
/// Immutable name-and-value pair of strings, built directly or converted from one string.
/// </summary>
public readonly struct NamedValue
{
    public readonly string Name;
    public readonly string Value;

    public NamedValue(string name, string value)
    {
        Name = name;
        Value = value;
    }

    /// <summary>
    /// The same text becomes both fields, so "id" yields Name "id" and Value "id".
    /// </summary>
    public static implicit operator NamedValue(string text) => new NamedValue(text, text);
}
