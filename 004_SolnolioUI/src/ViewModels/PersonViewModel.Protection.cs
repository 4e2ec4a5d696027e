/*
 * Handles the private and locked marks and adding relatives of the open person. Each toggle
 * command writes the opposite of the current flag to the database with a history text; it never
 * sets IsPrivate or IsLocked itself. Lock toggling is gated by CanProtect and privacy toggling by
 * CanEdit. QuickAdd turns a quick action into an AddPrefill, or into the link dialog for the Link
 * kind. In each prefill, the tuples give an existing person and their relation to the person being
 * added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

public partial class PersonViewModel
{
    /// <summary>
    /// Both flags notify IsProtected, because it is derived from them and has no setter of its own.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsProtected))]
    public partial bool IsPrivate { get; private set; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(IsProtected))]
    public partial bool IsLocked { get; private set; }

    public bool IsProtected => IsPrivate || IsLocked;

    /// <summary>
    /// Changing CanProtect makes the lock command re-check whether it can run.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ToggleLockedCommand))]
    public partial bool CanProtect { get; private set; }

    [RelayCommand(CanExecute = nameof(CanEdit))]
    private async Task TogglePrivate()
    {
        if (PersonId is not { } id) return;

        // The target value is computed before the await, so the history text always matches the
        // value that is written.
        var marking = !IsPrivate;
        try
        {
            await _database.SetPrivateAsync(
                id, marking,
                marking ? Texts.PersonHistory.MarkedPrivate(Name) : Texts.PersonHistory.MarkedNotPrivate(Name));
        }
        catch (Exception ex) when (ex is InvalidOperationException or System.IO.IOException)
        {
            // A failed save shows an error; the flag is left for the database state to decide.
            await ShowErrorAsync(Texts.Person.PersonNotSaved, ex.Message);
        }
    }

    [RelayCommand(CanExecute = nameof(CanProtect))]
    private async Task ToggleLocked()
    {
        if (PersonId is not { } id) return;

        var marking = !IsLocked;
        try
        {
            await _database.SetLockedAsync(
                id, marking,
                marking ? Texts.PersonHistory.LockedPerson(Name) : Texts.PersonHistory.UnlockedPerson(Name));
        }
        catch (Exception ex) when (ex is InvalidOperationException or System.IO.IOException)
        {
            await ShowErrorAsync(Texts.Person.PersonNotSaved, ex.Message);
        }
    }

    [RelayCommand]
    private Task AddPerson() => AddPersonAsync(null);

    /// <summary>Opens the add form prefilled for a relative of the open person; a child offered
    /// together with the other parent gets both of them as parents.</summary>
    [RelayCommand]
    private Task QuickAdd(QuickAction? action)
    {
        // A disabled action, no open person or no loaded record makes this a completed no-op.
        if (action is not { IsEnabled: true }
            || PersonId is not { } id || _record is not { } record)
            return Task.CompletedTask;

        // The life value comes from the people list and is null when this person is not listed
        // there.
        var self = new PersonOption(id, Name,
            _people.All.FirstOrDefault(p => p.Id == id)?.Life, record.Sex,
            record.PreferredName?.Parts, null);
        // The Link action opens the dialog for linking existing people instead of the add form.
        if (action.Kind == QuickActionKind.Link)
            return LinkRelativesAsync(self);

        // The action's sex is used only for siblings and children; a father is always "M", a
        // mother "F", and a partner has none.
        var sex = action.Sex;
        AddPrefill prefill;
        switch (action.Kind)
        {
            case QuickActionKind.Father:
                // The open person is the new father's child, so the tuple is marked Child.
                prefill = new AddPrefill(Texts.Person.AddFatherOf(Name), "M",
                [(self, RelationKind.Child)]);
                break;
            case QuickActionKind.Mother:
                prefill = new AddPrefill(Texts.Person.AddMotherOf(Name), "F",
                [(self, RelationKind.Child)]);
                break;
            case QuickActionKind.Partner:
                prefill = new AddPrefill(Texts.Person.AddPartnerOf(Name), null,
                [(self, RelationKind.Partner)]);
                break;
            case QuickActionKind.Sibling:
                // For example, sex "M" gives the brother title, "F" the sister title, and anything
                // else, including null, the neutral one.
                var siblingTitle = sex switch
                {
                    "M" => Texts.Person.AddBrotherOf(Name),
                    "F" => Texts.Person.AddSisterOf(Name),
                    _ => Texts.Person.AddSiblingOf(Name)
                };
                prefill = new AddPrefill(siblingTitle, sex, [(self, RelationKind.Sibling)]);
                break;
            // Every other kind is treated as adding a child, with the open person as a parent.
            default:
                // When the action names another parent, both become parents, each with a parent
                // kind derived from their own sex.
                if (action.OtherParent is { } other)
                {
                    var childTitle = sex switch
                    {
                        "M" => Texts.Person.AddSonOfBoth(Name, other.Name),
                        "F" => Texts.Person.AddDaughterOfBoth(Name, other.Name),
                        _ => Texts.Person.AddChildOfBoth(Name, other.Name)
                    };
                    prefill = new AddPrefill(childTitle, sex,
                    [
                        (self, ViewModels.QuickActions.ParentKind(record.Sex)),
                        (other, ViewModels.QuickActions.ParentKind(other.Sex))
                    ]);
                    break;
                }
                // Without another parent, the open person is the only parent.
                var childTitle1 = sex switch
                {
                    "M" => Texts.Person.AddSonOf(Name),
                    "F" => Texts.Person.AddDaughterOf(Name),
                    _ => Texts.Person.AddChildOf(Name)
                };
                prefill = new AddPrefill(childTitle1, sex,
                [(self, ViewModels.QuickActions.ParentKind(record.Sex))]);
                break;
        }
        return AddPersonAsync(prefill);
    }

    /// <summary>Opens the dialog that links existing people as relatives of this person.</summary>
    private Task LinkRelativesAsync(PersonOption self)
    {
        if (_showDialog is null) return Task.CompletedTask;
        var linker = new RelativeLinker(_database, _people, _onUiThread, _showDialog);
        return linker.LinkAsync(linker.Dialog(
            Texts.Person.LinkPersonTitle(Name), self, Array.Empty<(PersonOption, RelationKind, string)>(), intro: Texts.Person.LinkPersonIntro,
            names: FamilyNames()));
    }

    /// <summary>The names of this person and of the relatives in view, by id.</summary>
    private Dictionary<Guid, string> FamilyNames()
    {
        // Maps ids to names from Parents, then Siblings, then each union's partner followed by its
        // children.
        var names = new Dictionary<Guid, string>();
        // OfType<RelativeRow> drops entries that are not RelativeRow, such as a null partner.
        foreach (var row in Enumerable.Concat(Parents, Siblings)
                     .Concat(Unions.SelectMany(u => u.Children.Prepend(u.Partner)).OfType<RelativeRow>()))
        {
            // TryAdd keeps the first name seen, so a person listed twice keeps the name from the
            // earlier list.
            names.TryAdd(row.PersonId, row.Name);
        }
        // The open person's own name is always set last and overrides any earlier entry for that
        // id.
        if (PersonId is { } id) names[id] = Name;
        return names;
    }
}
