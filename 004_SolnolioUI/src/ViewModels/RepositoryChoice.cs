using System;

namespace Solnolio.UI.ViewModels;

// Repository pickers: ComboBoxes render ToString(), so the pick is recovered by
// matching on this wrapper's Id.
public sealed record RepositoryChoice(Guid? Id, string Name)
{
    public override string ToString() => Name;
}

// Items for the collection source picker. ToString labels the rows; RemoveName
// labels the remove button.
public sealed record CollectionChoice(Guid Id, string Name)
{
    /// <summary>
    /// The remove button's label is built from the choice's name, so renaming a collection means
    /// building a new choice.
    /// </summary>
    public string RemoveName => Solnolio.Core.Localization.Texts.SourceDialogs.RemoveFrom(Name);
    public override string ToString() => Name;
}
