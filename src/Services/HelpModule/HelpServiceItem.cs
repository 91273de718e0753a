/*
 * One help entry: a fixed key plus an observable name and description, which the help service
 * fills from localized text.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SolmeRel.Services.HelpModule;

public sealed partial class HelpServiceItem(string key) : ObservableObject
{
    public readonly string Key = key;
    [ObservableProperty]
    private string _name = string.Empty;
    [ObservableProperty]
    private string _description = string.Empty;

    public HelpServiceItem(string key, string name, string description) : this(key)
    {
        Name = name;
        Description = description;
    }
}
