using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace SolmeRel.Inputs;

/// <summary>
/// Gives the app's texts in CurrentCulture. TranslateExtension binds to the indexer, which is raised again
/// when the culture changes, so every translated text follows the language.
/// </summary>
public sealed class LocalizationResourceManager : INotifyPropertyChanged
{
    private ResourceManager resourceManager;
    private CultureInfo currentCulture = CultureInfo.CurrentUICulture;

    public static LocalizationResourceManager Current { get; } = new();

    public event PropertyChangedEventHandler? PropertyChanged;

    public CultureInfo CurrentCulture
    {
        get => currentCulture;
        set
        {
            currentCulture = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
        }
    }

    public string this[string key] => GetValue(key);

    public void Init(ResourceManager resources) => resourceManager = resources;

    /// <summary>
    /// A key that the resources lack gives "KEY not found".
    /// </summary>
    public string GetValue(string key) => resourceManager?.GetString(key, currentCulture) ?? $"{key} not found";
}
