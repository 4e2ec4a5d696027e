using System;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels
{
    /// <summary>
    /// One card's editable copy of a blank's sent value. For a person fact, checking the box
    /// sends the value to the site and unchecking sends nothing.
    /// </summary>
    public sealed partial class OnlineSearchValueRow : ViewModelBase
    {
        /// <summary>
        /// Changed is raised by the property setters, but no handler can be attached yet, so
        /// setting the initial values here reports nothing.
        /// </summary>
        public OnlineSearchValueRow(Core.OnlineSearches.OnlineSearchBlank blank, bool isChecked)
        {
            Blank = blank;
            Value = blank.Value ?? "";
            // A box can start ticked only when the blank has a value; a null value keeps it
            // unticked whatever the caller asks.
            IsChecked = isChecked && HasValue;
        }

        public Core.OnlineSearches.OnlineSearchBlank Blank { get; }

        /// <summary>The fact's display name.</summary>
        public string Fact => Blank.Token.Field != null
            ? Core.OnlineSearches.OnlineSearchFields.Name(Blank.Token.Key)
            : Blank.Token.ToString();

    /// <summary>The form's field, or null when it has none.</summary>
    public string? Field => Blank.Parameter;

        public bool HasField => Field != null;

        /// <summary>
        /// Tests the blank's own value, not the edited copy, so clearing the text to "" still
        /// counts as having a value.
        /// </summary>
        public bool HasValue => Blank.Value != null;
        public bool CanTick => Blank.IsPersonFact && HasValue;
        public bool IsPersonFact => Blank.IsPersonFact;

        [ObservableProperty] private bool isChecked;

        /// <summary>The value as sent.</summary>
        [ObservableProperty] private string? value;

        public event EventHandler? Changed;

        partial void OnIsCheckedChanged(bool value) => Changed?.Invoke(this, EventArgs.Empty);
        partial void OnValueChanged(string? value) => Changed?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// What goes into the query: the edited value, or nothing when a person fact's box is unticked.
        /// </summary>
        public string? Sent => HasValue && !(IsPersonFact && !IsChecked) ? Value : null;
    }
}
