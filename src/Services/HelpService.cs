using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using CommunityToolkit.Mvvm.Input;

using SolmeRel.Inputs;
using SolmeRel.Services.HelpModule;

namespace SolmeRel.Services;

/// <summary>
/// Help mode shows registered controls only while it is on. Mouse moves over elements with
/// IsHandlingHelp fill HelpItems.
/// </summary>
public static class HelpService
{
    /// <summary>
    /// Available states for <see cref="BoxStyle"/>.
    /// </summary>
    public enum BoxStyle : byte
    {
        Invalid,
        Regular,
    }

    public static readonly IRelayCommand ToggleHelpModeCommand = new RelayCommand(ToggleHelpMode);
    public static readonly ObservableCollection<HelpServiceItem> HelpItems = [];

    /// <summary>
    /// Defines the value for the "IsHandlingHelp" property. Applies to <see cref="UIElement"/> and above. This property can be used to enable help descriptions.
    /// </summary>
    public static readonly DependencyProperty IsHandlingHelpProperty = DependencyProperty.RegisterAttached("IsHandlingHelp", typeof(bool), typeof(HelpService),
        new PropertyMetadata(false, OnIsHandlingHelpChanged));

    /// <summary>
    /// Defined the value for the "BoxStyle" property. Applies to <see cref="UIElement"/> and above. This property can be used to specify what type of UI element should be highlighted when mouse is over it. Valid values are <see cref="BoxStyle"/>.
    /// </summary>
    public static readonly DependencyProperty BoxStyleProperty = DependencyProperty.RegisterAttached("BoxStyle", typeof(BoxStyle), typeof(HelpService), new PropertyMetadata(BoxStyle.Invalid));

    /// <summary>
    /// Defined the value for the "DescriptionKey" property. Applies to <see cref="UIElement"/> and above. This property can be used to specify a localization key from xaml so that its value to be used as a description for the UI element.
    /// </summary>
    public static readonly DependencyProperty DescriptionKeyProperty = DependencyProperty.RegisterAttached("DescriptionKey", typeof(string), typeof(HelpService), new PropertyMetadata(string.Empty));

    /// <summary>
    /// Registered controls stay for the process lifetime; nothing removes them.
    /// </summary>
    private static readonly List<IHelpServiceControl> _controls = [];

    private static bool _helpModeState = false;

    private static Visibility VisibilityWhenIdle { get; } = Visibility.Collapsed;
    private static Visibility VisibilityInHelpMode { get; } = Visibility.Visible;
    public static bool HelpModeState
    {
        get => _helpModeState;
        set
        {
            // Reapplies visibility to every registered control, even when the value is unchanged.
            _helpModeState = value;
            var visibility = value ? VisibilityInHelpMode : VisibilityWhenIdle;
            _controls.ForEach(c => c.Visibility = visibility);
        }
    }

    public static void RegisterControl(IHelpServiceControl control)
    {
        _controls.Add(control);
        // A control registered later gets the current mode's visibility at once.
        control.Visibility = HelpModeState ? VisibilityInHelpMode : VisibilityWhenIdle;
    }

    public static void ToggleHelpMode()
    {
        HelpModeState = !HelpModeState;
    }

    public static bool GetIsHandlingHelp(DependencyObject obj) => (bool)obj.GetValue(IsHandlingHelpProperty);

    public static void SetIsHandlingHelp(DependencyObject obj, bool value) => obj.SetValue(IsHandlingHelpProperty, value);

    public static BoxStyle GetBoxStyle(DependencyObject obj) => (BoxStyle)obj.GetValue(BoxStyleProperty);

    public static void SetBoxStyle(DependencyObject obj, BoxStyle value) => obj.SetValue(BoxStyleProperty, value);

    public static string GetDescriptionKey(DependencyObject obj) => (string)obj.GetValue(DescriptionKeyProperty);

    public static void SetDescriptionKey(DependencyObject obj, string value) => obj.SetValue(DescriptionKeyProperty, value);

    private static void OnIsHandlingHelpChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not UIElement element)
            throw new Exception(nameof(IsHandlingHelpProperty) + " can only be attached to an " + nameof(UIElement) + "!");
        element.PreviewMouseMove += Element_PreviewMouseMove;
    }

    private static void Element_PreviewMouseMove(object sender, MouseEventArgs e)
    {
        // Outside help mode, mouse moves are ignored, including forwarding them to the controls.
        if (!HelpModeState) return;
        if (e.OriginalSource is not DependencyObject depObj) return;
        _controls.ForEach(c => c.OnMouseMove(e));

        // check if the desired properties are set for the element and make calls accordingly
        List<DependencyObject> objWithBoxStyle = [];
        // Walks from the element under the mouse up to the visual root, collecting marked elements
        // innermost first.
        do
        {
            if (GetBoxStyle(depObj) != BoxStyle.Invalid)
            {
                objWithBoxStyle.Add(depObj);
            }
            depObj = VisualTreeHelper.GetParent(depObj);
        } while (depObj is not null);


        // The list is rebuilt from scratch on every mouse move.
        HelpItems.Clear();

        // Iterates outermost first, so items run from the container down to the control under the
        // mouse.
        for (int i = objWithBoxStyle.Count - 1; i >= 0; --i)
        {
            var key = GetDescriptionKey(objWithBoxStyle[i]);

            bool KeyAlreadyPresent()
            {
                foreach (var item in HelpItems)
                {
                    if (item.Key == key)
                        return true;
                }

                return false;
            }

            // Marked elements without a description key are skipped.
            if (string.IsNullOrWhiteSpace(key))
                continue;

            if (KeyAlreadyPresent())
                continue;

            HelpItems.Add(new HelpServiceItem(key)
            {
                Name = string.Empty,
                Description = LocalizationResourceManager.Current.GetValue(key),
            });
        }
    }
}
