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
            return x.NeedUpdate(y.Version) ? 1 : -1;
        }
    }
}
