/*
 * Contract for help overlays: the help service sets their visibility and passes them mouse
 * movement while help mode is on.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace SolmeRel.Services.HelpModule;

public interface IHelpServiceControl
{
    Visibility Visibility { get; set; }
    void OnMouseMove(MouseEventArgs args);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Register(IHelpServiceControl control) => HelpService.RegisterControl(control);
}
