/*
 * Holds the bindable state of a character input dialog: a query string, whether a panel is open,
 * whether nothing matched, and a list of named groups whose items each carry a label and a tip.
 * Every property is set through SetProperty, which raises a change notice only when the value
 * differs. HasNoMatches can be changed only from inside this class.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.Generic;

namespace Solnolio.UI.ViewModels
{
    public class CharacterInputViewModel : DialogViewModel
    {
        private string query = "";
        private bool isPanelOpen;
        private bool hasNoMatches;
        private IReadOnlyList<CharacterPanelGroup> groups;

        /// <summary>
        /// A null assignment is stored as "", so Query is never null; setting null while Query is
        /// already "" raises no notice.
        /// </summary>
        public string Query { get => query; set => SetProperty(ref query, value ?? ""); }

        public bool IsPanelOpen { get => isPanelOpen; set => SetProperty(ref isPanelOpen, value); }
        public bool HasNoMatches { get => hasNoMatches; private set => SetProperty(ref hasNoMatches, value); }
        public IReadOnlyList<CharacterPanelGroup> Groups { get => groups; set => SetProperty(ref groups, value); }
    }

    public class CharacterPanelGroup : ObservableObject
    {
        private string name;
        private IReadOnlyList<CharacterPanelItem> items;

        public string Name { get => name; set => SetProperty(ref name, value); }
        public IReadOnlyList<CharacterPanelItem> Items { get => items; set => SetProperty(ref items, value); }
    }

    public class CharacterPanelItem : ObservableObject
    {
        private string label;
        private string tip;

        public string Label { get => label; set => SetProperty(ref label, value); }
        public string Tip { get => tip; set => SetProperty(ref tip, value); }
    }
}
