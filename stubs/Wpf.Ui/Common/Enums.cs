// Stand-in for WPF-UI's SymbolRegular and ControlAppearance: the values that SolmeRel names.
namespace Wpf.Ui.Common;

public enum SymbolRegular
{
    ErrorCircle24,
    Note24
}

public enum ControlAppearance
{
    Info,
    Danger
}
