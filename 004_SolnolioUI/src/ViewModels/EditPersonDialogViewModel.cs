using System;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>Edit a person: the shared sex/living fields plus a delete command. Fields start
/// from the person.</summary>
public sealed partial class EditPersonDialogViewModel : PersonFieldsDialogViewModel
{
    private readonly PersonRecord _record;

    public EditPersonDialogViewModel(PersonRecord record, Func<DateOnly>? today = null)
        : base(record.Sex, record.Living, today)
    {
        _record = record;
        // The rule is copied from the record because the base constructor takes only sex, living
        // and the clock.
        LivingRule = record.LivingRule;
    }

    protected override bool HasDeath => _record.IsDeceased;
    protected override int? BirthSort => _record.Birth?.Item1.DateSort;

    public bool DeleteRequested { get; private set; }

    [RelayCommand]
    private void Delete()
    {
        DeleteRequested = true;
        // The flag is set before closing so the caller sees the delete request as soon as the
        // dialog returns true.
        Close(true);
    }

    /// <summary>
    /// SelectedSex is read without a null check, so the sex picker must always hold a selection by
    /// the time the update is built.
    /// </summary>
    public PersonUpdate ToUpdate() => new(SelectedSex.Value, Living);

    /// <summary>The history blurb for the change made, as a localized phrase (sex and/or
    /// living), or null when neither changed.</summary>
    public Phrase? Description(string name)
    {
        // Both flags compare against the record as loaded, so changing a field and then changing
        // it back again produces no history entry.
        bool sex = SelectedSex.Value != _record.Sex;
        bool living = Living != _record.Living;
        return (sex, living) switch
        {
            (true, true) => Texts.EditHistory.ChangedSexAndLiving(name),
            (true, false) => Texts.EditHistory.ChangedSex(name),
            (false, true) => Texts.EditHistory.ChangedLiving(name),
            _ => null,
        };
    }
}
