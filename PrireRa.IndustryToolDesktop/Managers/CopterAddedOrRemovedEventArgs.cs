using System;
using System.Collections.Generic;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>
    /// The cloud copters LoginManager has newly listed (event CopterAdded).
    /// </summary>
    public class CopterAddedOrRemovedEventArgs : EventArgs
    {
        public IEnumerable<CopterModel> Items { get; }

        public CopterAddedOrRemovedEventArgs(IEnumerable<CopterModel> items)
        {
            Items = items;
        }
    }
}
