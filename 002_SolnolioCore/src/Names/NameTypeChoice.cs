using Solnolio.Core.Localization;

namespace Solnolio.Core.Names;

/// <summary>
/// One choice for how a name was written: birth, married, alias and so on.
/// </summary>
/// <remarks>
/// The type is the fixed tag that is stored; the phrase tells apart choices
/// that share a type, e.g. <c>OTHER</c> and <c>Religious</c>. The display
/// name is the translated category.
/// </remarks>
public sealed record NameTypeChoice(string Key, string Type, string? Phrase)
{
    /// <summary>The name the translation gives this category.</summary>
    public string Name => Key switch
    {
        "birth" => Texts.NameTypes.Birth,
        "married" => Texts.NameTypes.Married,
        "maiden" => Texts.NameTypes.Maiden,
        "alias" => Texts.NameTypes.Alias,
        "immigrant" => Texts.NameTypes.Immigrant,
        "religious" => Texts.NameTypes.Religious,
        "nickname" => Texts.NameTypes.Nickname,
        "professional" => Texts.NameTypes.Professional,
        _ => Texts.NameTypes.Other,
    };

    /// <summary>
    /// Lists and menus that call ToString show the translated category, not the stored tag.
    /// </summary>
    public override string ToString() => Name;
}
