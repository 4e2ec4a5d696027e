/*
 * Code-behind for a places panel: it builds one checkbox per group file listed in the session and
 * turns the checked set into a filter on the view model. It also drives cache rebuilds, map
 * resizing, folder load and JSON save, and exports the selected place to a storage slot. The view
 * model is created in OnVmReady from session data, and ApplyFilters and both export handlers
 * return early until it exists. Both exports follow the same order: look for an existing EGI in
 * the slot, offer to reuse it, build the code, ask before overwriting, then save or upload and
 * report through QrCaption.
 */
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Models;
using Solnolio.UI.Models;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PlacesView : UserControl
{
    /// <summary>
    /// ApplyFilters returns at once here because _vm is still null, so the filter first takes
    /// effect when OnVmReady calls it again.
    /// </summary>
    public PlacesView() { InitializeComponent(); BuildGroupFilters(); ApplyFilters(); }

    private PlacesViewModel? _vm;
    private bool _running;

    private void BuildGroupFilters()
    {
        PlaceGroupFilters.Children.Clear();
        // With no group files, a single placeholder TextBlock replaces the checkboxes, so
        // EnabledGroupFiles then returns an empty set.
        if (Session.Data.Cities.Count == 0) { PlaceGroupFilters.Children.Add(new TextBlock { Text = "No .atrawn groups (run RawnCacheBuilder)", Classes = { "workspace-empty" } }); return; }
        foreach (var rel in Session.Data.Cities)
        {
            var name = System.IO.Path.GetFileNameWithoutExtension(rel);
            // Only the file name without extension is shown, but the full relative path is stored
            // in Tag and used for filtering and caching, so same-named files in different folders
            // stay distinct.
            var cb = new CheckBox { Content = name, IsChecked = true, Margin = new Thickness(0, 0, 0, 2), Classes = { "picker-check", "group-filter" } };
            cb.Tag = rel;
            // Every toggle re-runs the whole filter with the current checked set.
            cb.IsCheckedChanged += (_, _) => ApplyFilters();
            PlaceGroupFilters.Children.Add(cb);
        }
    }
    private HashSet<string> EnabledGroupFiles()
    {
        var set = new HashSet<string>();
        foreach (var ch in PlaceGroupFilters.Children)
            if (ch is CheckBox { IsChecked: true, Tag: string t }) set.Add(t);
        return set;
    }
    private void ApplyFilters()
    {
        if (_vm == null) return;
        var onlyFile = PlaceGroupOnlyFile.IsChecked == true;
        // When the file-only box is checked, only ids whose text starts with "file:" pass;
        // otherwise ids starting with "folder:" pass too, so "folder:x" is shown only while the
        // box is clear.
        _vm.ApplyGroupFilter(EnabledGroupFiles(), id => { var s = id.ToString(); return onlyFile ? s.StartsWith("file:") : s.StartsWith("file:", StringComparison.Ordinal) || s.StartsWith("folder:", StringComparison.Ordinal); });
    }

    // Rebuild atrawn caches for all or selected groups.
    private void OnRebuildGroups(object? s, RoutedEventArgs e)
        => _ = RunCache(EnabledGroupFiles().Count > 0 ? EnabledGroupFiles() : null);
    /// <summary>
    /// A null set means every group; OnRebuildGroups passes null when no box is checked.
    /// </summary>
    private async System.Threading.Tasks.Task RunCache(System.Collections.Generic.ISet<string>? only)
    {
        // Without a loaded base path it returns silently and leaves the caption unchanged.
        if (Session.Data.Data is not { BasePath.Length: > 0 } db) return;
        PlaceGraphCaption.Text = "Rebuilding group cache…";
        try
        {
            var r = await CacheService.BuildAsync(db.BasePath, only,
                (p, t) => Avalonia.Threading.Dispatcher.UIThread.Post(() => PlaceGraphCaption.Text = $"    {p} / {t}"));
            PlaceGraphCaption.Text = $"Cached {r.cached}, skipped {r.skipped}";
        }
        catch (Exception ex) { PlaceGraphCaption.Text = "Cache failed: " + ex.Message; }
    }

    private void OnVmReady(object? sender, System.EventArgs e)
    {
        // The new view model gets a callback that re-emits the graph with false; if the check
        // fails, _vm keeps its earlier value and is still assigned as DataContext.
        if (!_running && Session.Data.Data is { } d)
            _vm = new PlacesViewModel(d, () => App.EmitGraph(false));
        DataContext = _vm;
        // Groups are rebuilt here because the session's city list can differ from the one seen in
        // the constructor.
        BuildGroupFilters(); ApplyFilters();
    }
    public void FocusFilter() => PlaceFilter.Focus();
    
    private void OnExportUpload(object? sender, RoutedEventArgs e)
        => _ = ExportAndUploadAsync((sender as Button)?.Tag is "zip" ? "zip" : "raw");
    private async void OnCopyPasteSlot(object? sender, RoutedEventArgs e)
    {
        if (_vm?.Selected is not PlaceRow p) { if (_vm != null) _vm.QrCaption = "Select a place first."; return; }
        var slot = Controls.SlotPicker.Selected;

        // Non-destructive choice: if this slot already has an EGI, offer to frame the existing
        // one instead of overwriting. "a" alongside it (image vs agent file).
        var egi1 = IPFSManager.TryGetSlotEgi(slot);
        var egi2 = IPFSManager.TryGetSlotEgi(slot, "a");
        // Either lookup finding an EGI counts as existing; egi1 is shown in preference when both
        // exist.
        bool existing = egi1 != null || egi2 != null;
        if (existing && await Controls.SlotPicker.ConfirmUseExistingAsync(this, slot.Key, egi1 ?? egi2!))
            { _vm!.QrCaption = $"Using existing local EGI for {slot.Key}."; return; }

        _vm!.QrCaption = "Building local ZIP…";
        // Packing hands back its image through the callback, which sets the QR preview to a
        // centred composite before any overwrite prompt.
        var (code, url) = await IPFSManager.PackZipAndCopyAsync(
            img => _vm!.Qr = Controls.PlaceQrHeader.ComposeCentered(img));
        // Declining the overwrite prompt keeps the existing slot contents and skips the save.
        if (existing && !await Controls.SlotPicker.ConfirmLargeOverwriteAsync(this, slot.Key, url, episode: egi2 != null))
            { _vm.QrCaption = $"Kept existing EGI for {slot.Key}."; return; }
        (bool ok, string msg) = IPFSManager.SaveZipToSlot(code, slot);
        // On failure the caption shows SaveZipToSlot's own message instead of the target.
        _vm.QrCaption = ok ? $"Saved to {(slot.IsTemp ? "local EGI:temp" : "server")}: {p.LocId} — {url}" : msg;
    }

    // "Upload raw files" exports the node + its files/preview into the local session cache and
    // UPLOADS that cached folder. "Make files" writes a .zip instead.
    private async System.Threading.Tasks.Task ExportAndUploadAsync(string format)
    {
        if (_vm?.Selected is not PlaceRow p) { if (_vm != null) _vm.QrCaption = "Select a place first."; return; }
        var slot = Controls.SlotPicker.Selected;

        var egi1 = IPFSManager.TryGetSlotEgi(slot);
        var egi2 = IPFSManager.TryGetSlotEgi(slot, "a");
        bool existing = egi1 != null || egi2 != null;
        if (existing && await Controls.SlotPicker.ConfirmUseExistingAsync(this, slot.Key, egi1 ?? egi2!))
            { _vm!.QrCaption = $"Using existing local EGI for {slot.Key}."; return; }

        _vm!.QrCaption = "Building local ZIP…";
        // Here the code is packed locally from the place id and names, and the URL comes from the
        // slot key rather than from packing.
        var code = SolnolioEgiCode.Pack(p.LocId, Session.LoadLammNames());
        var url  = Controls.SlotPicker.ResolveServerUrl(slot.Key);
        if (existing && !await Controls.SlotPicker.ConfirmLargeOverwriteAsync(this, slot.Key, url, episode: egi2 != null))
            { _vm.QrCaption = $"Kept existing EGI for {slot.Key}."; return; }

        // ARTIFACTS_ROOT = cwd, so this lands on disk as output/place/<loc-id>/.
        var (ok, saved, _) = IPFSManager.SaveToServer(p.LocId);
        // The export to disk must succeed before any upload is tried.
        if (!ok) { _vm.QrCaption = "Export failed."; return; }

        var msgBase = $"Exported {p.LocId} → output/place/{p.LocId}/{(format == "zip" ? ".zip" : "")}";
        _vm.QrCaption = msgBase + $"  → {slot.Key}…";
        // TempQr is cleared up front and set to the code only after a successful raw upload.
        Avalonia.Media.Imaging.Bitmap? catImg = null; IPFSManager.TempQr = null;
        bool uploaded = false; string? err = null;
        try
        {
            if (format == "zip")
                uploaded = await IPFSManager.UploadAsync(saved, IPFSManager.UploadScope.EgiThenQr, code, url, slot.Key);
            else
                uploaded = await IPFSManager.UploadOutputDirAsync("place/" + p.LocId, url, slot.Key,
                    i => Avalonia.Threading.Dispatcher.UIThread.Post(() => catImg = i));
            if (uploaded && format != "zip") IPFSManager.TempQr = code;
        }
        catch (Exception ex) { err = ex.Message; }
        finally { _ = IPFSManager.CleanupSessionCacheAsync(); }

        // When zip was chosen or no image arrived, the preview falls back to a centred composite
        // of the saved output.
        _vm.Qr = catImg ?? Controls.PlaceQrHeader.ComposeCentered(saved);
        _vm.QrCaption = err is null
            ? $"{msgBase}{(uploaded ? $"  → {slot.Key}" : " (upload failed)")}"
            : $"{msgBase} (upload failed: {err})";
    }
    private async void OnPickResizeFolder(object? sender, RoutedEventArgs e)
    {
        var d = new OpenFolderDialog { Title = "Pick folder to make all .place.json files match Places_Map.json" };
        // A cancelled dialog yields no string and leaves the input unchanged.
        if (await d.ShowAsync(this.VisualRoot as Avalonia.Controls.Window) is string f) PlaceResizeInput.Text = f;
    }
    private async void OnResizeToMap(object? s, RoutedEventArgs e)
    {
        if (Session.Data.Data is not { BasePath.Length: > 0 } db) { PlaceStatusText.Text = "Load data first."; return; }
        // An empty input defaults to the Map folder under the base path; a typed path is trimmed
        // of spaces and surrounding quotes.
        var dir = string.IsNullOrWhiteSpace(PlaceResizeInput.Text) ? Path.Combine(db.BasePath, "Map") : PlaceResizeInput.Text!.Trim().Trim('"');
        PlaceStatusText.Text = "Resizing .place.json to Places_Map.json…";
        // The result pair gives the counts of place files extracted and entries written to
        // Places_Map.json.
        try { var (p, a) = await Solnolio.Core.IO.DataBuilder.ResizeAsync(dir, db.BasePath); PlaceStatusText.Text = $"Resize: {p} place file(s) extracted, {a} to Places_Map.json → '{dir}'"; }
        catch (Exception ex) { PlaceStatusText.Text = "Resize failed: " + ex.Message; }
    }
    
    private async void PlaceLoadJson_Click(object? s, RoutedEventArgs e)
    {
        var d = new OpenFolderDialog { Title = "Select .atrawn folder to load" };
        // The graph is re-emitted only when loading returns true; a cancelled dialog or missing
        // session data does nothing.
        if (await d.ShowAsync(this.VisualRoot as Avalonia.Controls.Window) is string f && Session.Data.Data?.LoadDataFromPath(f) == true) App.EmitGraph();
    }
    private async void PlaceSaveJson_Click(object? s, RoutedEventArgs e)
    {
        var d = new SaveFileDialog { Title = "Save Places_Map.json", InitialFileName = "Places_Map.json", Filters = { new FileDialogFilter { Name = "JSON", Extensions = { "json" } } } };
        // The status updates only when saving returns true; otherwise the previous text stays.
        if (await d.ShowAsync(this.VisualRoot as Avalonia.Controls.Window) is string f && Session.Data.Data?.SaveDataToPath(f) == true) PlaceStatusText.Text = "Saved: " + f;
    }
}
