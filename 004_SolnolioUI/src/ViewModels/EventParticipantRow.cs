/*
 * Wraps one event participant for the list: it exposes the person's name fields, a role picker for
 * Other participants or fixed role text otherwise, and a remove command. The owner calls SetRoles
 * to fill the picker, and the stored role code selects the matching choice. User edits to role or
 * position call the roleChosen callback, and the _settingRoles flag holds that callback back
 * during construction and SetRoles.
 */
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One participant row: a person as the notice describes them, the roles they can take,
/// the position the notice gives them, and whether the row still offers removal.
/// </summary>
public sealed partial class EventParticipantRow : ViewModelBase
{
    private readonly System.Action<EventParticipantRow> _remove;
    private readonly System.Action _roleChosen;
    /// <summary>
    /// Last chosen or given role code; it survives a roles list with no match, so a later SetRoles
    /// can still select it.
    /// </summary>
    private string? _code;
    private bool _settingRoles;

    public EventParticipantRow(ParticipantKind kind, ParticipantPerson person, bool canRemove,
        System.Action<EventParticipantRow> remove, System.Action roleChosen,
        string? role = null, string? position = null)
    {
        Kind = kind;
        Person = person;
        CanRemove = canRemove;
        _remove = remove;
        _roleChosen = roleChosen;
        _code = role;
        // Raised so the initial Position assignment through the generated setter does not call
        // roleChosen.
        _settingRoles = true;
        Position = position ?? "";
        _settingRoles = false;
    }

    public ParticipantKind Kind { get; }

    /// <summary>Null for a legacy displayed row whose participant carries no link.</summary>
    public ParticipantPerson? Person { get; }

    /// <summary>The label renderers say, with the legacy copy behind it.</summary>
    public string Name => Person?.Name ?? Texts.Events.PartnerUnknown;

    public NameParts? Parts => Person?.Parts;
    public string? Life => Person?.Life;
    public bool HasLife => Life != null;

    [ObservableProperty]
    private string _roleText = "";

    /// <summary>
    /// Only Other participants pick a role; every other kind shows RoleText instead.
    /// </summary>
    public bool ChoosesRole => Kind == ParticipantKind.Other;
    public bool ShowsRoleText => !ChoosesRole;

    private IReadOnlyList<RoleChoice> _roles = System.Array.Empty<RoleChoice>();

    public IReadOnlyList<RoleChoice> Roles
    {
        get => _roles;
        private set => SetProperty(ref _roles, value);
    }

    [ObservableProperty]
    private RoleChoice? _selectedRole;

    [ObservableProperty]
    private string? _position;

    [ObservableProperty]
    private bool _showsPosition;

    public bool CanRemove { get; }
    public bool IsLocked => !CanRemove;

    public void SetRoles(IReadOnlyList<RoleChoice> roles)
    {
        _settingRoles = true;
        try
        {
            Roles = roles;
            // With no matching code, SelectedRole becomes null while _code stays as it was.
            SelectedRole = roles.FirstOrDefault(r => r.Code == _code);
        }
        finally { _settingRoles = false; }
    }

    [RelayCommand]
    private void Remove() => _remove(this);

    partial void OnSelectedRoleChanged(RoleChoice? value)
    {
        if (_settingRoles) return;
        // Clearing the selection keeps the previous code but still reports the change.
        if (value != null) _code = value.Code;
        _roleChosen();
    }

    partial void OnPositionChanged(string? value)
    {
        if (!_settingRoles) _roleChosen();
    }
}
