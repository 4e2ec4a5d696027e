namespace Solnolio.Core.Localization.Building;

// Каждый источник — «область»: имя и её тексты. Ключ перевода — Name.Key,
// например «Activity.Sterkur».
public sealed record SourceArea(string Name, IReadOnlyList<SourceText> Texts)
{
    // Области, чьё имя кончается на «History».
    public bool IsPhrases => Name.EndsWith("History", StringComparison.Ordinal);
}
