/*
 * Base dialog state: a title that raises change notices and a ConfirmCommand exposing the confirm
 * field.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels
{
    public partial class DialogViewModel : ObservableObject
    {
        private string title;

        public string Title { get => title; set => SetProperty(ref title, value); }
        public IRelayCommand ConfirmCommand => confirm;
    }
}
