/*
 * XAML markup extension that looks Text up as a resource key in the assembly's Global resources
 * for the plugin's current culture, falling back to the key itself.
 */
using System;
using System.Reflection;
using System.Resources;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GaltaNia.Resources
{
    /// <summary>
    /// ContentProperty lets the key be written positionally in markup without naming Text.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        private const string ResourceId = "GaltaNia.Resources.Global";

        /// <summary>
        /// Created on the first lookup and shared by all instances.
        /// </summary>
        private static readonly Lazy<ResourceManager> ResMgr =
            new Lazy<ResourceManager>(() => new ResourceManager(ResourceId,
                typeof(TranslateExtension).GetTypeInfo().Assembly));

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";

            // The culture comes from the plugin, which Language.SetCulture updates;
            // ResourceManager falls back to the neutral resources when that culture has no entry.
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            var translation = ResMgr.Value.GetString(Text, ci);

            if (translation == null)
            {
                translation = Text; // returns the key, which GETS DISPLAYED TO THE USER
            }

            return translation;
        }
    }
}
