using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The metadata the repository stamps into an export: who submitted the tree, the
/// language its records are written in, and the copyright notice carried with them.
/// Saved to the database and remembered for as long as the tree is open, so an
/// export run later reports what the last save recorded. Unlike the rest of the
/// attributes it is edited in place rather than behind a dialog: it is short,
/// fixed in shape, and worth seeing while it is being read.
/// </summary>
public sealed partial class TreeInfoViewModel : ViewModelBase
{
    private readonly IDatabaseService _service;

    private TreeInfo _saved = TreeInfo.Empty;
    private bool _loading;

    public TreeInfoViewModel(IDatabaseService service)
    {
        _service = service;
        // The null entry comes first, so Languages[0] is always the unset choice that Show falls
        // back on.
        List<TreeChoice<string?>> languages = [new(null, Texts.TreeInfo.LanguageNotSet)];
        languages.AddRange(TreeLanguages.All.Select(l => new TreeChoice<string?>(l.Code, l.Name)));
        Languages = languages;
    }

    public IReadOnlyList<TreeChoice<string?>> Languages { get; }

    [ObservableProperty] private bool hasDatabase;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsChanged))]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand), nameof(DiscardCommand))]
    private string name = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsChanged))]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand), nameof(DiscardCommand))]
    private string address = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsChanged))]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand), nameof(DiscardCommand))]
    private string email = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsChanged))]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand), nameof(DiscardCommand))]
    private string phone = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsChanged))]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand), nameof(DiscardCommand))]
    private TreeChoice<string?>? language;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsChanged))]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand), nameof(DiscardCommand))]
    private string copyright = "";

    /// <summary>
    /// The saved copy is normalized, so this inequality relies on TreeInfo comparing by value;
    /// while Show is filling the fields, _loading keeps each assignment from reporting an edit.
    /// </summary>
    public bool IsChanged => !_loading && HasDatabase && Typed() != _saved;

    /// <summary>
    /// Reads the database's tree-level attributes. A database without records has
    /// none, in which case nothing is saved and the fields stay disabled: there is
    /// nowhere for them to be written.
    ///
    /// Unsaved edits are kept unless <paramref name="force"/> is set.
    /// </summary>
    public async Task LoadAsync(bool force = false)
    {
        TreeInfo? saved = await _service.ReadTreeInfoAsync();
        HasDatabase = saved is not null;

        // The database is read even when edits are kept, so HasDatabase still follows the file;
        // only the fields are left alone.
        if (!force && IsChanged)
        {
            return;
        }

        // With no database the form shows empty details, and IsChanged stays false because
        // HasDatabase is false.
        Show(saved ?? TreeInfo.Empty);
    }

    [RelayCommand(CanExecute = nameof(IsChanged))]
    private async Task Save()
    {
        TreeInfo info = Typed();
        await _service.SaveTreeInfoAsync(info, Texts.DatabaseHistory.ChangedTreeDetails);
        // The typed value becomes the baseline only after the write returns, so a failed save
        // leaves the form marked as changed.
        _saved = info;
        // Setting _saved changes no observable property, so IsChanged and both commands have to be
        // raised by hand.
        OnPropertyChanged(nameof(IsChanged));
        SaveCommand.NotifyCanExecuteChanged();
        DiscardCommand.NotifyCanExecuteChanged();
    }

    [RelayCommand(CanExecute = nameof(IsChanged))]
    private void Discard() => Show(_saved);

    /// <summary>
    /// Fills the form from the stored details, without reporting any of it as an edit.
    /// </summary>
    private void Show(TreeInfo info)
    {
        // Set before the first assignment: every property setter below raises IsChanged, and
        // without the flag it would compare half-filled fields against the new baseline.
        _loading = true;
        // The baseline is normalized so that untouched fields, which Typed reads back trimmed and
        // with blanks as null, compare equal to it.
        _saved = Normalized(info);

        Name = info.Submitter?.Name ?? "";
        Address = info.Submitter?.Address ?? "";
        Email = info.Submitter?.Email ?? "";
        Phone = info.Submitter?.Phone ?? "";

        // A database that came from a tool may carry any BCP 47 tag in the
        // HEAD LANG tag; it still has to be something the pickers can show, so
        // anything else falls back on the unset entry.
        Language = Languages.FirstOrDefault(l => l.Value == TreeLanguages.Find(info.Language)?.Code) ?? Languages[0];
        Copyright = info.Copyright ?? "";

        _loading = false;
        // Raised once after the flag drops, because the notifications during loading all reported
        // false.
        OnPropertyChanged(nameof(IsChanged));
        SaveCommand.NotifyCanExecuteChanged();
        DiscardCommand.NotifyCanExecuteChanged();
    }

    private TreeInfo Typed()
    {
        // The name decides whether there is a submitter at all: with a blank name the address,
        // e-mail and phone are dropped.
        string? name = Clean(Name);

        return new TreeInfo(
            name is null ? null : new SubmitterInfo(name, Clean(Address), Clean(Email), Clean(Phone)),
            Language?.Value,
            Clean(Copyright));
    }

    /// <summary>
    /// <see cref="Typed"/> in the shape <see cref="IDatabaseService.ReadTreeInfoAsync"/>
    /// returns it: blanks as nothing rather than as blank strings, and a language
    /// stored under a region subtag the list does not carry brought to the code
    /// the list does, so a database's own details compare equal to what the form
    /// would write back and do not report themselves as a change on opening.
    /// </summary>
    private static TreeInfo Normalized(TreeInfo info)
    {
        string? name = Blank(info.Submitter?.Name);
        return new TreeInfo(
            name is null ? null : new SubmitterInfo(name, Blank(info.Submitter?.Address), Blank(info.Submitter?.Email), Blank(info.Submitter?.Phone)),
            TreeLanguages.Find(info.Language)?.Code,
            Blank(info.Copyright));
    }

    /// <summary>
    /// Blank or whitespace-only text becomes null, so "  " and "" both mean unset; anything else is
    /// trimmed.
    /// </summary>
    private static string? Clean(string text) => text.Trim().Length == 0 ? null : text.Trim();

    private static string? Blank(string? text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();
}
