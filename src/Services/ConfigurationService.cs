/*
 * Holds the one shared settings object and keeps it in a JSON file in the app's data folder. Load
 * replaces the in-memory settings from the file. On a first run it seeds only the language, from
 * the UI culture. Each setter changes one value and then rewrites the whole file with Save. Load
 * and Save catch their own errors, log them, show a message box and return false.
 */
using System.Globalization;

using SolmeRel.Models;

namespace SolmeRel.Services;

public class ConfigurationService
{
    static ConfigurationService? instance;
    static string? cfgDirectory;

    public static ConfigurationService Instance => instance ??= new ConfigurationService();

    public Configuration Configuration { get; private set; } = new Configuration();

    public bool Save()
    {
        try
        {
            var json = System.Text.Json.JsonSerializer.Serialize(Configuration);

            // Overwrites the whole file with the current settings each time, so the last Save
            // wins.
            System.IO.File.WriteAllText(ConfFilename, json);
            return true;
        }
        catch (Exception ex)
        {
            // A read-only roaming folder or a locked settings file was
            // failing silently; the settings then reset on every start.
            AppLog.Error("Configuration", "Saving the settings failed", ex);
            System.Windows.MessageBox.Show(ex.Message, "Save Configuration", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }

        return false;
    }

    public bool Load()
    {
        try
        {
            string path = ConfFilename;
            if (System.IO.Path.Exists(path))
            {
                var jsonText = System.IO.File.ReadAllText(path);
                // A file that holds JSON null gives fresh defaults instead of a null
                // Configuration.
                Configuration = System.Text.Json.JsonSerializer.Deserialize<Configuration>(jsonText) ?? new Configuration();
            }
            else
            {
                // First run: the seeded language stays in memory only, and nothing is written
                // until a later Save.
                Configuration.Language = LanguageService.DefaultFor(CultureInfo.CurrentUICulture);
            }
            return true;
        }
        catch (Exception ex)
        {
            AppLog.Error("Configuration", "Loading the settings failed", ex);
            System.Windows.MessageBox.Show(ex.Message, "Load Configuration", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }

        // After a failed read, Configuration keeps its earlier value, which is the defaults on the
        // first load.
        return false;
    }

    //===========================================================================================================
    //
    // Language User Interface
    //
    //-----------------------------------------------------------------------------------------------------------

    public string GetLanguage() => Configuration.Language;

    public void SetLanguage(string language)
    {
        Configuration.Language = language;
        // The result of Save is ignored here. A failure is still logged and shown by Save.
        Save();
    }

    //===========================================================================================================
    //
    // Theme User Interface
    //
    //-----------------------------------------------------------------------------------------------------------

    public string GetTheme() => Configuration.Theme;

    public void SetTheme(string theme)
    {
        Configuration.Theme = theme;
        Save();
    }

    //===========================================================================================================
    //
    // Play list
    //
    //-----------------------------------------------------------------------------------------------------------

    public IEnumerable<PriroVikListItem> GetPlayList()
    {
        return Configuration.PlayList;
    }

    public bool SetPlayList(IEnumerable<PriroVikListItem> playList)
    {
        // Copied into a new collection, so changes the caller makes to its sequence later are not
        // saved.
        Configuration.PlayList = [.. playList];
        return Save();
    }

    //===========================================================================================================
    //
    // Last URLs
    //
    //-----------------------------------------------------------------------------------------------------------

    public List<string> GetLastURLs() => Configuration.LastURLs;

    public bool SetLastURLs(IEnumerable<string> lastURLs)
    {
        // Copied into a new collection, as with the play list.
        Configuration.LastURLs = [.. lastURLs];
        return Save();
    }

    //===========================================================================================================
    //
    // Internal Configuration parameters
    //
    //-----------------------------------------------------------------------------------------------------------

    public string ConfFilename => System.IO.Path.Combine(CfgDirectory, "SolmeRel.config");

    public string CfgDirectory
    {
        get
        {
            // The folder is worked out once and then cached for the life of the process.
            if (string.IsNullOrEmpty(cfgDirectory))
            {
                string directory = AppPaths.DataFolder;
                if (!System.IO.Directory.Exists(directory))
                {
                    try
                    {
                        // An error creating the folder is ignored here, so the failure surfaces
                        // later when Save or Load touches the file.
                        System.IO.Directory.CreateDirectory(directory);
                    }
                    catch
                    {
                    }
                }
                cfgDirectory = directory;
            }
            return cfgDirectory;
        }
    }

    /// <summary>
    /// A public constructor lets callers create instances apart from Instance, each with its own
    /// default Configuration.
    /// </summary>
    public ConfigurationService() { }
}
