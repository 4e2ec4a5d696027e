/*
 * Builds Avalonia control trees in code for the legend and the message dialog: a row pairing a
 * colour swatch with a label, a horizontal panel to hold those rows, and a dialog with a title, a
 * message and cancel and confirm buttons. Each builder returns a fresh, unparented control typed
 * as object. Its content comes only from bindings against the data context it ends up under, so
 * nothing is copied out of the item at build time.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.UI.Controls;

namespace Solnolio.UI.Views
{
    public partial class MainView
    {
        private partial class LegendAndDialogTemplates
        {
            /// <summary>
            /// The swatch is added before the label, so in the horizontal panel it sits to the
            /// left, 5 units from the text.
            /// </summary>
            public static object BuildLegendLineRow(IServiceProvider serviceProvider)
            {
                var panel = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Spacing = 5
                };

                var swatch = new KinSwatch();
                panel.Children.Add(swatch);
                // Both swatch bindings and the label binding resolve against the item this
                // template is built for, which must expose Symbol, ColorId and Label.
                swatch.Bind(KinSwatch.SymbolProperty, new Binding("Symbol"));
                swatch.Bind(KinSwatch.ColorIdProperty, new Binding("ColorId"));
                // Size is set directly, not bound, so every legend swatch is 9 units whatever the
                // item holds.
                swatch.Size = 9;
                swatch.VerticalAlignment = VerticalAlignment.Center;

                var label = new TextBlock();
                panel.Children.Add(label);
                label.Classes.Add("small");
                label.Bind(TextBlock.TextProperty, new Binding("Label"));
                label.VerticalAlignment = VerticalAlignment.Center;

                return panel;
            }

            /// <summary>
            /// Returns an empty horizontal panel with 12 units between children, wider than the 5
            /// inside each row, so whole rows read as separate entries.
            /// </summary>
            public static object BuildLegendLinesPanel(IServiceProvider serviceProvider)
            {
                var panel = new StackPanel();
                // Orientation and spacing are set at Style priority, so a local value set later on
                // the panel takes precedence over them.
                panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Style);
                panel.SetValue(StackPanel.SpacingProperty, 12.0, BindingPriority.Style);
                return panel;
            }

            public static object BuildLegendSymbolRow(IServiceProvider serviceProvider)
            {
                var panel = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Spacing = 5
                };

                // This is the same row as BuildLegendLineRow, so a change to one should be made to
                // the other.
                var swatch = new KinSwatch();
                panel.Children.Add(swatch);
                swatch.Bind(KinSwatch.SymbolProperty, new Binding("Symbol"));
                swatch.Bind(KinSwatch.ColorIdProperty, new Binding("ColorId"));
                swatch.Size = 9;
                swatch.VerticalAlignment = VerticalAlignment.Center;

                var label = new TextBlock();
                panel.Children.Add(label);
                label.Classes.Add("small");
                label.Bind(TextBlock.TextProperty, new Binding("Label"));
                label.VerticalAlignment = VerticalAlignment.Center;

                return panel;
            }

            /// <summary>
            /// The data context must expose Title, Text, CancelText, CancelCommand, HasCancel,
            /// IsDestructive, ConfirmText and ConfirmCommand. The buttons do nothing themselves and
            /// only run the bound commands.
            /// </summary>
            public static object BuildMessageDialog(IServiceProvider serviceProvider)
            {
                var dialog = new StackPanel();
                dialog.Classes.Add("dialog");

                var title = new TextBlock();
                dialog.Children.Add(title);
                title.Classes.Add("h2");
                title.Bind(TextBlock.TextProperty, new Binding("Title"));
                // Wrapping lets a long title or message grow the dialog downward instead of
                // widening it.
                title.TextWrapping = TextWrapping.Wrap;

                var message = new TextBlock();
                dialog.Children.Add(message);
                message.Bind(TextBlock.TextProperty, new Binding("Text"));
                message.TextWrapping = TextWrapping.Wrap;

                var buttons = new StackPanel();
                dialog.Children.Add(buttons);
                buttons.Classes.Add("dialog-buttons");

                // Cancel is added before confirm, so it comes first in the button panel's child
                // order.
                var cancelButton = new Button();
                buttons.Children.Add(cancelButton);
                cancelButton.Classes.Add("outlined");
                cancelButton.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
                cancelButton.Bind(Button.CommandProperty, new Binding("CancelCommand"));
                // When HasCancel is false the cancel button is hidden and takes no layout space,
                // which leaves confirm as the only button.
                cancelButton.Bind(Visual.IsVisibleProperty, new Binding("HasCancel"));

                var okButton = new Button();
                buttons.Children.Add(okButton);
                okButton.Classes.Add("primary");
                // The "danger" class is present only while IsDestructive is true and is removed when it
                // turns false, so danger styling can sit on top of "primary" without a second
                // button.
                okButton.BindClass("danger", new Binding("IsDestructive"), null);
                okButton.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
                okButton.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
                // FocusOnShow is turned on for the confirm button and not for cancel.
                FocusOnShow.SetIsEnabled(okButton, true);

                return dialog;
            }
        }
    }
}
