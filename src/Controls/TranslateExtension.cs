/*
 * Turns a XAML key into a one-way binding on the indexer of LocalizationResourceManager.Current,
 * and returns that binding rather than a looked-up string.
 */
using SolmeRel.Inputs;
using System.Windows.Data;
using System.Windows.Markup;

namespace SolmeRel.Controls
{
    public class TranslateExtension : MarkupExtension
    {
        public string Key { get; set; }

        public string? Context { get; set; }

        public TranslateExtension(string key)
        {
            this.Key = key;
        }

        public override object? ProvideValue(IServiceProvider serviceProvider)
        {
            var key = Key;
            // A non-blank Context prefixes the key: Context Menu with Key Open binds the path
            // [Menu/Open].
            if (!string.IsNullOrWhiteSpace(Context))
            {
                key = $"{Context}/{Key}";
            }

            var binding = new Binding($"[{key}]")
            {
                Source = LocalizationResourceManager.Current,
                Mode = BindingMode.OneWay
            };
            return binding.ProvideValue(serviceProvider);
        }
    }
}
