// Stand-in for WPF-UI's Accent: SolmeRel imports it with "using static" and calls none of its members.
namespace Wpf.Ui.Appearance;

public static class Accent
{
}
