/*
 * Builds a vertical dialog panel in code, with a title, a wrapping message, a progress bar with
 * percentage text beside it, and a cancel button, each filled through bindings to the inherited
 * DataContext.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

namespace Solnolio.UI.Views
{
    public partial class MainView : UserControl
    {
        /// <summary>
        /// Bindings here name no source, so they resolve against the DataContext the panel
        /// inherits, which must expose Title, Message, Progress, Percent, CancelText and
        /// CancelCommand.
        /// </summary>
        private static StackPanel BuildProgressDialog()
        {
            var dialog = new StackPanel();
            dialog.Classes.Add("dialog");

            var title = new TextBlock();
            title.Classes.Add("h2");
            title.Bind(TextBlock.TextProperty, new Binding("Title"));
            dialog.Children.Add(title);

            var message = new TextBlock();
            message.Bind(TextBlock.TextProperty, new Binding("Message"));
            // Wrapping lets a long message break across lines instead of widening the whole
            // dialog.
            message.TextWrapping = TextWrapping.Wrap;
            dialog.Children.Add(message);

            var progressRow = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("*,Auto"),
                ColumnSpacing = 12
            };

            // The 0 to 1 range means Progress is read as a fraction, so 0.25 fills a quarter of
            // the bar; the displayed percentage comes separately from Percent.
            var progressBar = new ProgressBar
            {
                Minimum = 0,
                Maximum = 1,
                VerticalAlignment = VerticalAlignment.Center
            };
            progressBar.Bind(ProgressBar.ValueProperty, new Binding("Progress"));
            progressRow.Children.Add(progressBar);

            var progressText = new TextBlock();
            // Column 1 is the Auto column, so the text takes only its own width and the bar
            // stretches over the remaining star column.
            Grid.SetColumn(progressText, 1);
            progressText.Classes.Add("muted");
            progressText.Classes.Add("setting-value");
            progressText.Bind(TextBlock.TextProperty, new Binding("Percent"));
            progressRow.Children.Add(progressText);

            dialog.Children.Add(progressRow);

            var buttons = new StackPanel();
            buttons.Classes.Add("dialog-buttons");

            var cancelButton = new Button();
            cancelButton.Classes.Add("outlined");
            cancelButton.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
            // Through the bound command, its CanExecute state decides whether the button is
            // enabled.
            cancelButton.Bind(Button.CommandProperty, new Binding("CancelCommand"));
            buttons.Children.Add(cancelButton);

            dialog.Children.Add(buttons);

            return dialog;
        }
    }
}
