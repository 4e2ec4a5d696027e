using Solnolio.Core.Localization;
using Solnolio.Core.OnlineSearches;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One online search in the list, with what it shows for itself. The site is read out
/// of the template rather than stored, so a changed template can't leave a stale name.
/// A link that isn't a web address is shown as it is, in full.
/// </summary>
public sealed record OnlineSearchRow(OnlineSearch Search)
{
    public string Name => Search.Name;
    public string Site => OnlineSearchText.Site(Search.Template);
    /// <summary>
    /// A changed copy is checked first, so it reads as changed by you even if it was shipped.
    /// </summary>
    public string Kind => Search is { OwnId: not null, IsShipped: true } ? Texts.OnlineSearches.ChangedByYou
        : Search.IsShipped ? Texts.OnlineSearches.Shipped : Texts.OnlineSearches.Own;

    public bool IsHidden => Search.Hidden;
    public string? HideText => Search.Hidden ? Texts.OnlineSearches.Show : Texts.OnlineSearches.Hide;
    /// <summary>Hidden lines aren't reported back, so flagging one would be noise.</summary>
    public bool HasNewAddress => Search.ShippedChanged && !Search.Hidden;
    public bool CanRestore => Search is { OwnId: not null, IsShipped: true };
    /// <summary>
    /// Shipped searches can only be hidden, never deleted.
    /// </summary>
    public bool CanDelete => !Search.IsShipped;
}

/// <summary>What part of a searchable name a search uses.</summary>
public sealed record OnlineSearchSendChoice(string Id, string Name)
{
    public OnlineSearchField Field => OnlineSearchFields.Find(Id);
}

public static class OnlineSearchText
{
    /// <summary>The site a link is of, or the link itself when it isn't a web address.</summary>
    public static string Site(string template)
    {
        // A link that isn't a web address is returned whole, as the row shows it.
        if (!OnlineSearchTemplate.IsWebAddress(template)) return template;
        // Curly braces hold a whole name to be filled in, so strip them
        // before reading the rest as a web address.
        var head = OnlineSearchTemplate.Read(template).Start
            .Replace("{", "", StringComparison.Ordinal)
            .Replace("}", "", StringComparison.Ordinal);
        // If the stripped start still isn't an absolute address, the whole template is shown
        // instead of a guessed host.
        return Uri.TryCreate(head, UriKind.Absolute, out var uri)
            ? uri.Host : template;
    }

    /// <summary>What each name is being sent as, for one search.</summary>
    public static string Details(IEnumerable<OnlineSearchSent> sent)
        => string.Join("\n", sent.Select(s => Texts.OnlineSearches.SendDetail(s.Label, s.Value)));
}
