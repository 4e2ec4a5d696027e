/*
 * Code-behind for a person page whose DataContext is a PersonPageViewModel. It keeps the hosting
 * window's Topmost in step with the view model's IsAlwaysOnTop and opens the portrait window and
 * external links (Wikidata, library, image source). It moves between and toggles page sections,
 * and builds the section tabs, toggles, rows and cards in code. Most handlers read the page view
 * model, but the per-section and per-work handlers read the sender's own DataContext. Handlers set
 * Handled once they have acted, and some set it even when there was nothing to open.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using Avalonia;
using Avalonia.Animation.Easings;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Metadata;
using Avalonia.Platform.Storage;
using Avalonia.Reactive;
using Avalonia.Styling;
using Avalonia.Threading;
using Solnolio.Core.Models;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
  public PersonView()
  {
    InitializeComponent();
    // Theme setup is skipped when no Application instance exists.
    if (Avalonia.Application.Current is not null)
      ApplyThemeClass(Avalonia.Application.Current.ActualThemeVariant);
  }

  protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
  {
    base.OnAttachedToVisualTree(e);
    // This observable reports only later DataContext changes, moving the handler from the old view
    // model to the new one.
    GetPropertyChangedObservable(DataContextProperty)
      .Subscribe(ctx =>
      {
        if (ctx.OldValue is PersonPageViewModel oldVm)
          oldVm.PropertyChanged -= OnVmAlwaysOnTopChanged;
        if (ctx.NewValue is PersonPageViewModel newVm)
          newVm.PropertyChanged += OnVmAlwaysOnTopChanged;
      });
    if (DataContext is PersonPageViewModel currentVm)
    {
      // The view model already set before attachment is not reported by the observable. Removing
      // first keeps the handler from being added twice on re-attachment.
      currentVm.PropertyChanged -= OnVmAlwaysOnTopChanged;
      currentVm.PropertyChanged += OnVmAlwaysOnTopChanged;
    }
  }

  private void OnVmAlwaysOnTopChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
  {
    // This acts only when the view sits directly under a Window. When detached or hosted
    // elsewhere, the flag change is ignored.
    if (e.PropertyName == nameof(PersonPageViewModel.IsAlwaysOnTop) &&
        DataContext is PersonPageViewModel vm &&
        VisualRoot is Window win)
      win.Topmost = vm.IsAlwaysOnTop;
  }

  private void OnOpenPortraitFromThumbnail(object? sender, RoutedEventArgs e)
  {
    // With no portrait URL, the event is left unhandled so it can keep routing.
    if (DataContext is not PersonPageViewModel vm || string.IsNullOrEmpty(vm.PortraitUrl)) return;
    var win = new PortraitWindow(vm.PortraitUrl);
    win.Show();
    e.Handled = true;
  }

  private async void OnLearnMoreWikidataClick(object? sender, RoutedEventArgs e)
  {
    // The pattern needs a non-null Person and a non-empty id; an id of Q42, for example, opens
    // .../wiki/Q42.
    if (DataContext is PersonPageViewModel { Person.WikidataId: { Length: > 0 } qid })
      await Solnolio.UI.Services.UrlLauncher.OpenAsync($"https://www.wikidata.org/wiki/{qid}");
    e.Handled = true;
  }

  private async void OnOpenWorkInLibraryClick(object? sender, RoutedEventArgs e)
  {
    // The handler is raised by a work item control, so the work comes from the sender's
    // DataContext, not the page. A mismatched sender leaves the event unhandled.
    if (sender is not UserControl { DataContext: WorkViewModel wvm })
      return;

    if (wvm.HasLibraryUrl)
    {
      try
      {
        // The null-forgiving operator leans on the HasLibraryUrl check just above.
        await Solnolio.UI.Services.UrlLauncher.OpenAsync(wvm.LibraryUrl!);
      }
      catch (Exception ex)
      {
        // Launch failures only reach debug output, and the event is still marked handled.
        System.Diagnostics.Debug.WriteLine($"Failed to open library: {ex.Message}");
      }
    }

    e.Handled = true;
  }

  private async void OnOpenLibraryForPersonClick(object? sender, RoutedEventArgs e)
  {
    if (DataContext is PersonPageViewModel { Person.LibraryUrl: { Length: > 0 } url })
      await Solnolio.UI.Services.UrlLauncher.OpenAsync(url);
    e.Handled = true;
  }

  private void OnJumpToSectionClick(object? sender, RoutedEventArgs e)
  {
    if (DataContext is not PersonPageViewModel vm)
      return;
    // The target index is carried in the sender's Tag and must be a boxed int.
    if (sender is not Control { Tag: int sectionIndex })
      return;
    vm.CurrentSectionIndex = sectionIndex;
    e.Handled = true;
  }

  private void OnToggleCurrentSectionVisibility(object? sender, RoutedEventArgs e)
  {
    // This does nothing when no section is current, but the event is still marked handled.
    if (DataContext is PersonPageViewModel { CurrentSection: { } section })
      section.IsVisible = !section.IsVisible;
    e.Handled = true;
  }

  private void OnToggleSectionVisibility(object? sender, RoutedEventArgs e)
  {
    ((sender as Control)?.DataContext as PersonSectionViewModel)?.ToggleVisibility();
    e.Handled = true;
  }

  private void OnToggleShowPorts(object? sender, RoutedEventArgs e)
  {
    if (DataContext is PersonPageViewModel vm)
      vm.IsShowPorts = !vm.IsShowPorts;
    e.Handled = true;
  }

  private void OnRefreshPorts(object? sender, RoutedEventArgs e)
  {
    ((sender as Control)?.DataContext as PersonSectionViewModel)?.RefreshCurrentSource();
    e.Handled = true;
  }

  private void OnPreviousSectionClick(object? sender, RoutedEventArgs e)
  {
    if (DataContext is not PersonPageViewModel vm) return;

    // Find next visible section going backwards. When the tab shelf wrapped
    // (Overview above some section), continue past Overview and wrap to the
    // bottom of the user's sort order so the keyboard nav does not stall at
    // the top of the shelf.
    var count = vm.Sections.Count;
    for (var i = 1; i < count; i++)
    {
      // Adding count keeps the operand non-negative, because C# % keeps the sign. With 5 sections
      // and current 0, i=1 gives (0-1+5)%5 = 4. The loop stops before coming back to the current
      // section, so if no other section is visible the index stays put.
      var candidateIndex = (vm.CurrentSectionIndex - i + count) % count;
      if (vm.Sections[candidateIndex].IsVisible)
      {
        vm.CurrentSectionIndex = candidateIndex;
        break;
      }
    }
    e.Handled = true;
  }

  private void OnNextSectionClick(object? sender, RoutedEventArgs e)
  {
    if (DataContext is not PersonPageViewModel vm) return;

    // Find next visible section going forward (Overview always visible, acts as top)
    var count = vm.Sections.Count;
    for (var i = 1; i < count; i++)
    {
      // With 5 sections and current 3, i=2 wraps to (3+2)%5 = 0.
      var candidateIndex = (vm.CurrentSectionIndex + i) % count;
      if (vm.Sections[candidateIndex].IsVisible)
      {
        vm.CurrentSectionIndex = candidateIndex;
        break;
      }
    }
    e.Handled = true;
  }

  private void InitializeComponent()
  {
    Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(this);
  }

  private async void OnOpenImageSourceAsync(object? sender, RoutedEventArgs e)
  {
    // The view model is taken from the sender's DataContext, and a blank URL returns before
    // Handled is set.
    if (sender is not Control { DataContext: PersonPageViewModel vm } ||
        string.IsNullOrWhiteSpace(vm.ImageSourceUrl))
      return;

    await Solnolio.UI.Services.UrlLauncher.OpenAsync(vm.ImageSourceUrl);
    e.Handled = true;
  }

  private static GlideWrapPanel BuildTabShelfPanel()
  {
    var panel = new GlideWrapPanel();
    // Resource observables keep the hover brush and corner radius following theme resource
    // changes.
    panel.Bind(GlideWrapPanel.HoverBrushProperty, panel.GetResourceObservable("Solnolio.Brush.Border"));
    panel.Bind(GlideWrapPanel.HoverCornerRadiusProperty, panel.GetResourceObservable("Solnolio.Radius.Control"));
    return panel;
  }

  private static StackPanel BuildSectionTab()
  {
    var tab = new StackPanel { Orientation = Orientation.Horizontal };
    // Screen readers get the same Header text that the label shows.
    tab.Bind(AutomationProperties.NameProperty, new Binding("Header"));

    var iconCollapser = new Collapser();
    iconCollapser.Classes.Add("tab-icon");
    var icon = new Icon();
    // A path-less binding hands the whole section item to the converter, which picks the icon.
    icon.Bind(Icon.DataProperty, new Binding { Converter = PersonTabIcons.Converter });
    icon.Size = 16d;
    iconCollapser.Child = icon;
    tab.Children.Add(iconCollapser);

    var labelCollapser = new Collapser();
    labelCollapser.Classes.Add("tab-label");
    var label = new TextBlock();
    label.Bind(TextBlock.TextProperty, new Binding("Header"));
    labelCollapser.Child = label;
    tab.Children.Add(labelCollapser);

    return tab;
  }

  private static CheckBox BuildSectionToggle()
  {
    var check = new CheckBox();
    check.Bind(ContentControl.ContentProperty, new Binding("Title"));
    // IsVisible is bound both ways by default for IsChecked, so ticking the box shows or hides the
    // section.
    check.Bind(ToggleButton.IsCheckedProperty, new Binding("IsVisible"));
    return check;
  }

  private static StackPanel BuildSectionRowsPanel()
  {
    var rows = new StackPanel();
    rows.Classes.Add("section-rows");
    return rows;
  }

  private static ItemsControl BuildSectionRow()
  {
    var row = new ItemsControl();
    row.Classes.Add("section-row");
    row.Bind(ItemsControl.ItemsSourceProperty, new Binding("Sections"));

    // Each item sits in a ContentPresenter that is a direct child of the row panel. This style
    // sets SectionRowPanel.IsWide on those presenters from each item's IsWide.
    var presenterStyle = new Style(x => x.OfType<ItemsControl>().Class("section-row").Child().OfType<ContentPresenter>());
    presenterStyle.Setters.Add(new Setter(SectionRowPanel.IsWideProperty, new Binding("IsWide")));
    row.Styles.Add(presenterStyle);

    // Every row gets its own SectionRowPanel created by the factory.
    row.ItemsPanel = new FuncTemplate<Panel?>(BuildSectionRowPanel);
    row.ItemTemplate = new FuncDataTemplate<PersonSectionViewModel>((_, _) => BuildSectionCard());
    return row;
  }

  private static SectionRowPanel BuildSectionRowPanel()
  {
    var panel = new SectionRowPanel();
    // TwoWay lets a split position changed inside the panel flow back to the bound Split value.
    panel.Bind(SectionRowPanel.SplitProperty, new Binding("Split") { Mode = BindingMode.TwoWay });
    return panel;
  }

  private static ContentControl BuildSectionCard()
  {
    var card = new ContentControl();
    card.Classes.Add("overview-section");
    // The dragging class is added and removed as IsDragging changes, for styles to react to.
    card.BindClass("dragging", new Binding("IsDragging"), null!);
    // An empty Binding makes the section item itself the content, and the template comes from a
    // resource that can change at run time.
    card.Bind(ContentControl.ContentProperty, new Binding());
    card.Bind(ContentControl.ContentTemplateProperty, card.GetResourceObservable("Solnolio.Template.SectionCards"));
    return card;
  }
}
