using Solnolio.Core.Settings;

namespace Solnolio.UI.Services;

/// <summary>
/// The research settings — whether the page suggests what might be sought, separately whether
/// missing places begin a field task, and whether the research score shows — over the person
/// page settings.
/// </summary>
public sealed class ResearchPreferences
{
    private readonly PersonPageSettings _settings;

    public ResearchPreferences(PersonPageSettings settings) => _settings = settings;

    /// <summary>Raised when a setting changes.</summary>
    public event EventHandler? Changed;

    public bool Suggest
    {
        get => _settings.SuggestResearch;
        set
        {
            // A write of the current value is ignored, so Changed fires only for a real change.
            if (value != _settings.SuggestResearch)
            {
                _settings.SuggestResearch = value;
                // Changed names no setting; listeners re-read all three.
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public bool FieldTasks
    {
        get => _settings.FieldResearchTasks;
        set
        {
            if (value != _settings.FieldResearchTasks)
            {
                // Kept apart from Suggest, so field tasks can run without suggestions and the
                // other way round.
                _settings.FieldResearchTasks = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>Whether the research score shows.</summary>
    public bool Score
    {
        get => _settings.UseResearchScore;
        set
        {
            if (value != _settings.UseResearchScore)
            {
                _settings.UseResearchScore = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
