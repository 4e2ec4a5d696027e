using System;
using Avalonia;
using Avalonia.Data;

namespace Solnolio.UI.Views
{
    public partial class MainView
    {
        private partial class LegendAndDialogTemplates
        {
            public static object BuildMediaViewerDialog(IServiceProvider serviceProvider)
            {
                var viewer = new MediaViewerView();
                // The viewer takes the dialog's Viewer object as its own data context; its inner
                // bindings resolve against that, not against the main view model.
                viewer.Bind(StyledElement.DataContextProperty, new Binding("Viewer"));
                return viewer;
            }
        }
    }
}
