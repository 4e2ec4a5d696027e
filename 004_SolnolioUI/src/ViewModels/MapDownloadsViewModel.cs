using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Maps;
using Solnolio.Core.Places;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

public sealed partial class MapDownloadsViewModel : ViewModelBase
{
    private readonly IOfflineMaps _maps;
    private readonly VectorTiles? _vector;
    private readonly HttpClient _http;
    private readonly Uri _site;

    public MapDownloadsViewModel(IOfflineMaps maps, VectorTiles? vector = null, HttpClient? http = null,
        string? site = null)
    {
        _maps = maps;
        _vector = vector;
        _http = http ?? MapTiles.SharedClient;
        _site = new Uri(site ?? "https://download.example");
    }

    public ObservableCollection<MapDownloadRow> Rows { get; } = new();

    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasProblem))]
    public partial string? Problem { get; private set; }

    public bool HasProblem => Problem is not null;

    [ObservableProperty]
    public partial bool IsLoading { get; private set; }

    /// <summary>
    /// The catalogue says what is offered and the device says what is kept. The two can only be joined
    /// per region, so the rows keep their identity and the rest of the window - and whatever the
    /// traveller is doing in the search - is not reloaded underneath him.
    /// </summary>
    public async Task RefreshAsync()
    {
        // A second refresh while one is running would add the same rows twice, so it is dropped
        // rather than queued.
        if (IsLoading)
        {
            return;
        }
        IsLoading = true;
        try
        {
            // Stays null when the catalogue could not be fetched; later steps use null to mean
            // "unknown", not "nothing offered".
            IReadOnlyList<MapDownload>? offered = null;
            try
            {
                var json = await _http.GetStringAsync(new Uri(_site, "/maps.json"));
                offered = MapFiles.ReadCatalog(json);
                Problem = null;
            }
            catch (Exception e) when (e is HttpRequestException or TaskCanceledException or JsonException)
            {
                Problem = Texts.SettingsPlaces.MapsOffline;
            }

            // Asked even when the catalogue failed, so maps on the device still show while
            // offline.
            var device = await _maps.ListAsync(CancellationToken.None);
            // Maps offered and maps kept share one row per id; Distinct stops a region held and
            // offered from appearing twice.
            var ids = (offered ?? Array.Empty<MapDownload>()).Select(m => m.Id)
                .Concat(device.Select(d => d.Id)).Distinct().ToList();

            foreach (var id in ids)
            {
                // Existing rows are reused so their download state and bindings survive a refresh.
                var row = Rows.FirstOrDefault(r => r.Id == id);
                if (row is null)
                {
                    row = new MapDownloadRow(this, id);
                    Rows.Add(row);
                }
                // A download changes our own map, so the sweep does not replace that status afterwards.
                row.Show(offered is null ? row.Offered : offered.FirstOrDefault(m => m.Id == id),
                    device.Where(d => d.Id == id).MaxBy(d => d.Build));
            }
            // One we no longer kept leaves the list instead:
            //   a map you delete should disappear, not sit there saying it was never there;
            //   an area that has merely stopped being offered is still something you hold, so it stays (it
            //   is how the traveller notices he has a map he can no longer be sent);
            //   and while a map is downloading the files are already ours, although the catalogue no longer
            //   offers it - it must not vanish under the traveller's own progress bar.
            foreach (var row in Rows.Where(r => !ids.Contains(r.Id) && !r.IsDownloading && (offered is not null || r.Device is null)).ToList())
            {
                Rows.Remove(row);
            }

            // Alphabetically, not in the order the two sources happened to give us them in.
            var ordered = Rows.OrderBy(r => r.Name, StringComparer.CurrentCulture).ToList();
            // Moves rows into place one at a time instead of clearing, so the list keeps its items
            // and selection; each move fixes position i and never disturbs earlier ones.
            for (var i = 0; i < ordered.Count; i++)
            {
                if (!ReferenceEquals(Rows[i], ordered[i]))
                {
                    Rows.Move(Rows.IndexOf(ordered[i]), i);
                }
            }
        }
        finally
        {
            // Cleared even when listing the device fails, or no refresh could ever run again.
            IsLoading = false;
        }
    }

    /// <summary>
    /// A path in the catalogue is resolved against the site; a path starting with "/" replaces the
    /// site's own path.
    /// </summary>
    internal Uri AddressOf(MapDownload map) => new(_site, map.Path);

    internal IOfflineMaps Maps => _maps;

    /// <summary>
    /// The map is drawn again with what was just added or taken away.
    /// </summary>
    internal Task MapsChangedAsync() => _vector?.ReloadAsync() ?? Task.CompletedTask;
}

/// <summary>One region, whether we have it, or can have it.</summary>
public sealed partial class MapDownloadRow : ObservableObject
{
    private readonly MapDownloadsViewModel _owner;
    private CancellationTokenSource? _downloading;

    internal MapDownloadRow(MapDownloadsViewModel owner, string id)
    {
        _owner = owner;
        Id = id;
        // A map is named for the region it covers, not for the two letters the traveller put it under - he
        // is scanning for France and has to be able to find it without knowing that it is called FR.
        var name = id.Length >= 2 ? CountryNames.InAppLanguage(id[..2]) : null;
        // With id "FR-north" and a country name "France", the row reads "France (FR-north)"; a
        // two-letter id shows only the country, an unknown one only the id.
        Name = name is null ? id : id.Length > 2 ? $"{name} ({id})" : name;
    }

    public string Id { get; }

    /// <summary>What the traveller sees. The identifier is added where it says more than the country.</summary>
    public string Name { get; }
    public MapDownload? Offered { get; private set; }
    public DeviceMap? Device { get; private set; }

    [ObservableProperty]
    public partial string Status { get; private set; } = "";

    [ObservableProperty, NotifyPropertyChangedFor(nameof(CanDownload), nameof(CanUpdate), nameof(CanDelete))]
    public partial bool IsDownloading { get; private set; }

    [ObservableProperty]
    public partial double Progress { get; private set; }

    /// <summary>
    /// The three flags are derived, so Show raises their change by hand whenever Offered or Device
    /// is replaced.
    /// </summary>
    public bool CanDownload => !IsDownloading && Device is null && Offered is not null;
    public bool CanUpdate => !IsDownloading && Device is not null && Offered is not null && MapFiles.IsNewer(Offered, Device);
    public bool CanDelete => !IsDownloading && Device is not null;

    internal void Show(MapDownload? offered, DeviceMap? device)
    {
        Offered = offered;
        Device = device;
        // While downloading, the progress text owns Status and a refresh must not overwrite it.
        if (!IsDownloading)
        {
            Status = StatusText();
        }
        OnPropertyChanged(nameof(CanDownload));
        OnPropertyChanged(nameof(CanUpdate));
        OnPropertyChanged(nameof(CanDelete));
    }

    [RelayCommand]
    private async Task DownloadAsync()
    {
        // Taken once so a refresh replacing Offered mid-download does not change the map being
        // fetched.
        var map = Offered;
        if (map is null || IsDownloading)
        {
            return;
        }
        // Created before IsDownloading is set, so Cancel already finds it once the button becomes
        // active.
        _downloading = new CancellationTokenSource();
        IsDownloading = true;
        Progress = 0;
        Status = Texts.SettingsPlaces.MapDownloading(DatabasesViewModel.FormatSize(0), DatabasesViewModel.FormatSize(map.Size));
        string? problem = null;
        try
        {
            var progress = new Progress<long>(bytes =>
            {
                // Zero size in the catalogue would divide by zero, so progress stays at 0 then.
                Progress = map.Size > 0 ? (double)bytes / map.Size : 0;
                Status = Texts.SettingsPlaces.MapDownloading(
                    DatabasesViewModel.FormatSize(bytes), DatabasesViewModel.FormatSize(map.Size));
            });
            await _owner.Maps.DownloadAsync(map, _owner.AddressOf(map), progress, _downloading.Token);
            // What was downloaded is drawn on the map straight away.
            await _owner.MapsChangedAsync();
        }
        catch (OperationCanceledException)
        {
            // Cancelled by the traveller, so there is nothing to report.
        }
        catch (Exception e) when (e is HttpRequestException or IOException or InvalidDataException or UnauthorizedAccessException)
        {
            problem = e.Message;
        }
        finally
        {
            // Runs on success, failure and cancel alike, so a later download always gets a fresh
            // token source.
            _downloading.Dispose();
            _downloading = null;
            IsDownloading = false;
        }
        // Read back from the device after any outcome, since a failed or cancelled download may
        // still have left or replaced files.
        var kept = (await _owner.Maps.ListAsync(CancellationToken.None)).Where(d => d.Id == Id).MaxBy(d => d.Build);
        Show(Offered, kept);
        if (problem is not null)
        {
            // Set after Show, which would otherwise replace the error with the normal status.
            Status = Texts.SettingsPlaces.MapDownloadFailed(problem);
        }
    }

    [RelayCommand]
    private void Cancel() => _downloading?.Cancel();

    [RelayCommand]
    private async Task DeleteAsync()
    {
        // Deleting during a download would pull files out from under it.
        if (Device is null || IsDownloading)
        {
            return;
        }
        try
        {
            await _owner.Maps.RemoveAsync(Id, CancellationToken.None);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            Status = Texts.SettingsPlaces.MapDeleteFailed(e.Message);
            // The row is left as it was, because the map may still be on the device.
            return;
        }
        // At once, so what was thrown away no longer shows on the map.
        await _owner.MapsChangedAsync();
        Show(Offered, null);
    }

    private string StatusText(string? problem = null)
    {
        if (problem is not null)
        {
            return Texts.SettingsPlaces.MapDownloadFailed(problem);
        }
        var device = Device;
        if (device is not null)
        {
            var build = Month(device.Build);
            var offered = Offered;
            return offered is not null && MapFiles.IsNewer(offered, device)
                ? Texts.SettingsPlaces.MapUpdateAvailable(build, Month(offered.Build), DatabasesViewModel.FormatSize(offered.Size))
                : Texts.SettingsPlaces.MapOnDevice(build, DatabasesViewModel.FormatSize(device.Size));
        }
        return Offered is { } map
            ? Texts.SettingsPlaces.MapToDownload(Month(map.Build), DatabasesViewModel.FormatSize(map.Size))
            : "";
    }

    /// <summary>The month it is of, not a precise day there is no use for.</summary>
    private static string Month(string build)
    {
        var date = MapFiles.DateOf(build);
        // A build the date cannot be read from is shown as it stands.
        return date is null ? build : new DateFormatter().MonthOfYear(date.Value.Year, date.Value.Month);
    }
}
