/*
 * Holds user settings with their defaults: English, light theme, statistics on, an empty playlist
 * and URL history. It also holds a process-wide UserAgent that starts as the default constant and
 * can be replaced.
 */
using System.Collections.Generic;

namespace SolmeRel.Models
{
    public class Configuration
    {
        public Configuration()
        {
        }

        public string Language { get; set; } = "en";
        public string Theme { get; set; } = "Light";
        public bool SendAnonymousStatistics { get; set; } = true;
        public List<PriroVikListItem> PlayList { get; set; } = new List<PriroVikListItem>();
        public List<string> LastURLs { get; set; } = new List<string>();

        public const string DefaultUserAgent = "SolmeRel";
        public static string UserAgent { get; set; } = DefaultUserAgent;
    }
}
