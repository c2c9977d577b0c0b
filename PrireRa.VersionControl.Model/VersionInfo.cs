/*
 * Describes a named release by its version string, URL and description text.
 */
using System;

namespace PrireRa.VersionControl.Model
{
    public class VersionInfo
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public string Url { get; set; }
        public string Description { get; set; }
    }
}
