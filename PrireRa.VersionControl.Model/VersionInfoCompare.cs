/*
 * Orders VersionInfo objects by version, using NeedUpdate both ways: 1 when x is newer, -1 when y
 * is newer, otherwise 0.
 */
using System;
using System.Collections.Generic;
using PrireRa.VersionControl.Model.Extentions;

namespace PrireRa.VersionControl.Model
{
    public class VersionInfoCompare : Comparer<VersionInfo>
    {
        // implement method "Compare(x, y)"
        public override int Compare(VersionInfo x, VersionInfo y)
        {
            if (x.NeedUpdate(y.Version))
                return 1;
            return y.NeedUpdate(x.Version) ? -1 : 0;
        }
    }
}
