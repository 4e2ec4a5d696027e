using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
namespace Solnolio.UI.ViewModels;

/// <summary>
/// One orphan: what it is, what to show of it, and whether it is marked for
/// deletion.
/// </summary>
public sealed partial class UnusedRow : ObservableObject
{
    public UnusedRow(UnusedRecord record, string kindName)
    {
        Record = record;
        KindName = kindName;
    }

    public UnusedRecord Record { get; }

    /// <summary>What it is — names and titles are never translated, only this.</summary>
    public string KindName { get; }

    /// <summary>
    /// An empty title shows the localized placeholder; only Length is tested, so a whitespace title
    /// is shown as it is.
    /// </summary>
    public string Title => Record.Title.Length > 0 ? Record.Title : Texts.Unused.Untitled;
    public string Detail => Record.Detail;
    /// <summary>
    /// Whitespace counts as no detail here, though Detail still returns it unchanged for binding.
    /// </summary>
    public bool HasDetail => !string.IsNullOrWhiteSpace(Record.Detail);

    /// <summary>
    /// Observable so a select-all or checkbox change updates the row's binding; selection marks it
    /// for deletion, not deletes it.
    /// </summary>
    [ObservableProperty]
    public partial bool IsSelected { get; set; }
}
