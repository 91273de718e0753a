/*
 * A resource dictionary whose write-only Theme property points Source at a theme XAML file inside
 * the SolmeRel assembly.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using Wpf.Ui.Appearance;

namespace SolmeRel.Styles
{
    [Localizability(LocalizationCategory.Ignore)]
    [Ambient]
    [UsableDuringInitialization(true)]
    public class ThemesDictionary : ResourceDictionary
    {
        /// <summary>
        /// Dark and HighContrast map to their own files. Every other value, Light included, loads
        /// Light.xaml.
        /// </summary>
        public ThemeType Theme { set =>
                Source = new Uri($"pack://application:,,,/SolmeRel;component/Styles/{
                        value switch
                        {
                            ThemeType.Dark => "Dark",
                            ThemeType.HighContrast => "HighContrast",
                            _ => "Light",
                        }
                    }.xaml", UriKind.Absolute);
        }
    }
}
