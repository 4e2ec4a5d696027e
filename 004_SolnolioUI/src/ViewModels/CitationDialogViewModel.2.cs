/*
 * Holds the fields of a citation dialog: the source text and chosen source, that source's
 * citations, page, date, transcription, and a quality and an information kind picked from trees.
 * Settable properties go through SetProperty, and some setters also announce a dependent property,
 * so a bound view refreshes derived values together. Flags such as IsNewSource and CanReuse are
 * recomputed from SelectedSource on each read. Qualities and InformationKinds are fetched from
 * QualityTree and InformationTree by the isSource flag every time they are read.
 */
using Solnolio.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.Generic;

namespace Solnolio.UI.ViewModels
{
    public partial class CitationDialogViewModel : DialogViewModel
    {
        private string sourceText;
        private IReadOnlyList<CitationChoice> sourceCitations;
        private CitationChoice selectedCitation;
        private string page;
        private DateFieldViewModel date;
        private string transcription;
        private TreeChoice<int?> selectedQuality;
        private TreeChoice<string> selectedInformation;

        public IRelayCommand UsePersonalKnowledgeCommand { get; }
        public bool CanUsePersonalKnowledge { get; private set; }
        public string PersonalKnowledgeTip { get; private set; }
        public string SourceText { get => sourceText; set => SetProperty(ref sourceText, value); }
        public IReadOnlyList<SourceChoice> Sources { get; private set; }
        public string NewSourceText { get; private set; }
        /// <summary>
        /// When no source is selected, both IsNewSource and CanReuse are false.
        /// </summary>
        public bool IsNewSource => SelectedSource?.IsNew == true;
        public bool CanReuse => SelectedSource is { IsNew: false };
        public IReadOnlyList<CitationChoice> SourceCitations
        {
            get => sourceCitations;
            // HasSourceCitations is announced only when SetProperty reports a real change, so
            // assigning the same list again raises nothing.
            set { if (SetProperty(ref sourceCitations, value)) OnPropertyChanged(nameof(HasSourceCitations)); }
        }
        public CitationChoice SelectedCitation { get => selectedCitation; set => SetProperty(ref selectedCitation, value); }
        /// <summary>
        /// SharedText, IsShared and HasAnalysis read fields directly and raise no change notice of
        /// their own.
        /// </summary>
        public string SharedText => text;
        public bool IsShared => shared;
        public string Page { get => page; set => SetProperty(ref page, value); }
        public DateFieldViewModel Date { get => date; set => SetProperty(ref date, value); }
        public string Transcription { get => transcription; set => SetProperty(ref transcription, value); }
        public bool HasAnalysis => showAnalysis;
        public IReadOnlyList<TreeChoice<int?>> Qualities => QualityTree.Get(isSource);
        public TreeChoice<int?> SelectedQuality { get => selectedQuality; set { if (SetProperty(ref selectedQuality, value)) OnPropertyChanged(nameof(QualityHelp)); } }
        /// <summary>
        /// QualityHelp is null while no quality is
        /// selected. The SelectedQuality setter raises a notice for this property.
        /// </summary>
        public string QualityHelp => selectedQuality?.Help;
        public IReadOnlyList<TreeChoice<string>> InformationKinds => InformationTree.Get(isSource);
        public TreeChoice<string> SelectedInformation { get => selectedInformation; set { if (SetProperty(ref selectedInformation, value)) OnPropertyChanged(nameof(InformationHelp)); } }
        /// <summary>
        /// InformationHelp follows the same rule: it is null with no selected information kind and is
        /// re-announced when the selection changes.
        /// </summary>
        public string InformationHelp => selectedInformation?.Help;
    }

    /// <summary>
    /// Both CitationChoice and TreeOption carry only a name, which raises a change notice when set.
    /// </summary>
    public class CitationChoice : ObservableObject
    {
        private string name;

        public string Name { get => name; set => SetProperty(ref name, value); }
    }

    public class TreeOption : ObservableObject
    {
        private string name;

        public string Name { get => name; set => SetProperty(ref name, value); }
    }
}
