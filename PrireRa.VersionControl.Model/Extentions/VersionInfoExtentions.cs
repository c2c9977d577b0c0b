/*
 * Decides whether one version string is newer than another by parsing each into four integers and
 * comparing major, minor, build, then revision. The first part that differs decides, and equal
 * versions give false.
 */
using System;

namespace PrireRa.VersionControl.Model.Extentions
{
    public static class VersionInfoExtentions
    {
        public static bool NeedUpdate(this VersionInfo newVersionInfo, string currentVersion)
        {
            var (newMajor, newMinor, newBuild, newRevision) = ParseVersionNumber(newVersionInfo.Version);
            var (currentMajor, currentMinor, currentBuild, currentRevision) = ParseVersionNumber(currentVersion);

            // 优先比较 major 版本号
            if (newMajor > currentMajor)
                return true;
            if (newMajor < currentMajor)
                return false;

            // major 相同，比较 minor 版本号
            if (newMinor > currentMinor)
                return true;
            if (newMinor < currentMinor)
                return false;

            // minor 相同，比较 build 版本号
            if (newBuild > currentBuild)
                return true;
            if (newBuild < currentBuild)
                return false;

            // build 相同，比较 revision 版本号
            return newRevision > currentRevision;
        }

        private static (int major, int minor, int build, int revision) ParseVersionNumber(string version)
        {
            if (string.IsNullOrEmpty(version))
                return (0, 0, 0, 0);

            // Empty pieces are dropped, so "1..2" reads as (1, 2, 0, 0) rather than leaving minor
            // empty.
            var parts = version.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            var segments = new int[4];

            // Pieces beyond the fourth are ignored, and missing ones stay 0.
            for (int i = 0; i < parts.Length && i < segments.Length; i++)
            {
                // On a non-numeric piece TryParse writes 0 there and parsing stops, so "1.2b.3"
                // gives (1, 0, 0, 0).
                if (!int.TryParse(parts[i], out segments[i]))
                {
                    break;
                }
            }

            return (segments[0], segments[1], segments[2], segments[3]);
        }
    }
}
