/*
 * Shows one person as a fixed-width card and keeps its EpisodePortrait image in step with the view
 * model's EpisodeSource. Each data context change swaps the PropertyChanged subscription from the
 * old view model to the new one and copies the current source at once. Later EpisodeSource
 * notifications update the image. BuildLifePoint builds one timeline point in code, binding it to
 * a per-point item.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using System;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views
{
    public partial class PersonView : UserControl
    {
        /// <summary>
        /// Remembers the view model currently subscribed to, so its handler can be detached when
        /// the data context changes.
        /// </summary>
        private PersonViewModel? _viewModel;

        public PersonView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            // Set card width when attached to the visual tree (after ThemeService is available)
            Width = GetCardWidth();
        }

        private double GetCardWidth() => Solnolio.UI.Theme.ThemeService.LifepointCardWidth;

        private void OnDataContextChanged(object? sender, EventArgs e)
        {
            // Detaching first stops a replaced view model from still updating this view's
            // portrait.
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= OnViewModelChanged;
            }
            // Any data context that is not a PersonViewModel gives null here, leaving the view
            // without a subscription.
            _viewModel = DataContext as PersonViewModel;
            if (_viewModel is PersonViewModel vm)
            {
                // set the portrait immediately (may be null if the episode hasn't been loaded yet)
                EpisodePortrait.Source = vm.EpisodeSource;
                // subscribe to change notifications so we can update when the episode loads
                vm.PropertyChanged += OnViewModelChanged;
            }
        }

        private void OnViewModelChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A notification whose property name is null or empty is not matched, so the portrait
            // only refreshes on an explicit EpisodeSource change.
            if (sender is PersonViewModel vm && e.PropertyName == nameof(PersonViewModel.EpisodeSource))
            {
                EpisodePortrait.Source = vm.EpisodeSource;
            }
        }

        /// <summary>
        /// Most bindings resolve against the point's own data context, while the command comes from
        /// the nearest ancestor UserControl's DataContext and receives the point's Fact as its
        /// parameter.
        /// </summary>
        private static Button BuildLifePoint()
        {
            var button = new Button();
            button.Classes.Add("life-point");
            // The "editable" class is present only while Fact.IsEditable is true.
            button.BindClass("editable", new Binding("Fact.IsEditable"), null);
            button.Bind(FactHighlight.KeyProperty, new Binding("Fact.Id"));
            button.Bind(Button.CommandProperty, new Binding("DataContext.EditFactCommand")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
            });
            button.Bind(Button.CommandParameterProperty, new Binding("Fact"));
            button.Bind(ToolTip.TipProperty, new Binding("Tooltip"));
            button.Bind(AutomationProperties.NameProperty, new Binding("AccessibleName"));

            var body = new StackPanel();
            body.Classes.Add("life-point-body");
            button.Content = body;

            var rail = new Grid();
            rail.Classes.Add("life-rail");
            // Two equal star columns split the rail at its middle, so each connecting line fills
            // one half.
            rail.ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(1, GridUnitType.Star),
                new ColumnDefinition(1, GridUnitType.Star)
            };
            body.Children.Add(rail);

            var leftLine = new Border();
            leftLine.Classes.Add("life-line");
            // The left half-line is hidden on the first point and the right one on the last, so
            // the line never runs past either end.
            leftLine.Bind(Visual.IsVisibleProperty, new Binding("!IsFirst"));
            rail.Children.Add(leftLine);

            var rightLine = new Border();
            Grid.SetColumn(rightLine, 1);
            rightLine.Classes.Add("life-line");
            rightLine.Bind(Visual.IsVisibleProperty, new Binding("!IsLast"));
            rail.Children.Add(rightLine);

            var dot = new Ellipse();
            // Spanning both columns centres the dot over the join of the two half-lines.
            Grid.SetColumnSpan(dot, 2);
            dot.Classes.Add("life-dot");
            rail.Children.Add(dot);

            var year = new TextBlock();
            year.Classes.Add("life-year");
            year.Bind(TextBlock.TextProperty, new Binding("YearText"));
            body.Children.Add(year);

            var type = new TextBlock();
            type.Classes.Add("life-type");
            type.Bind(TextBlock.TextProperty, new Binding("TypeLabel"));
            body.Children.Add(type);

            return button;
        }
    }
}
