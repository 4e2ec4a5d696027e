using Solnolio.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Solnolio.UI.ViewModels
{
    public partial class CheckDatabaseViewModel : DialogViewModel
    {
        private bool checkMediaContent;
        private double progress;
        private bool isChecking;
        private string? notice;
        private string? repaired;
        private string? summary;
        private IReadOnlyList<CheckRow> rows;
        private bool canRepair;

        public bool IsDatabaseOpen => database != null;

        public string Heading => $"Sources: { roots.Count }";
        public string Help => "Looks for missing grades, attachments and boxes in source copies of the document.\nResolved links are used silently. Source copies are preserved if they match the original file.";

        public IAsyncRelayCommand CheckCommand { get; }

        /// <summary>
        /// CanRepair depends on this flag, so a change to it also raises a change notice for
        /// CanRepair and the view reads it again.
        /// </summary>
        public bool CheckMediaContent { get => checkMediaContent; set { SetProperty(ref checkMediaContent, value); OnPropertyChanged(nameof(CanRepair)); } }
        public double Progress { get => progress; set => SetProperty(ref progress, value); }
        public bool IsChecking { get => isChecking; set => SetProperty(ref isChecking, value); }
        public string? Notice { get => notice; set { if (SetProperty(ref notice, value)) OnPropertyChanged(nameof(HasNotice)); } }
        /// <summary>
        /// HasNotice, HasRepaired and HasSummary read the backing fields directly, and their
        /// setters raise a change notice for them, so a view bound to them refreshes when the text
        /// changes.
        /// </summary>
        public bool HasNotice => !string.IsNullOrWhiteSpace(notice);
        public string? Repaired { get => repaired; set { if (SetProperty(ref repaired, value)) OnPropertyChanged(nameof(HasRepaired)); } }
        public bool HasRepaired => !string.IsNullOrWhiteSpace(repaired);
        public string? Summary { get => summary; set { if (SetProperty(ref summary, value)) OnPropertyChanged(nameof(HasSummary)); } }
        public bool HasSummary => !string.IsNullOrWhiteSpace(summary);
        public IReadOnlyList<CheckRow> Rows { get => rows; set => SetProperty(ref rows, value); }
        public bool CanRepair { get => canRepair; set { if (SetProperty(ref canRepair, value)) RepairCommand.NotifyCanExecuteChanged(); } }

        /// <summary>
        /// RepairCommand takes CanRepair as its CanExecute, and the CanRepair setter
        /// refreshes the command, so the button state follows the property.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanRepair))]
        private async Task RepairAsync() => await RepairCoreAsync();
        [RelayCommand]
        private async Task LocateMedia() => await LocateMediaCoreAsync();
    }
}
