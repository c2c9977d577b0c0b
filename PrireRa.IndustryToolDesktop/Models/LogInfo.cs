/*
 * One log entry with a timestamp and text; only IsNewest raises change notifications, so Time and
 * Content edits don't reach bindings.
 */
using GalaSoft.MvvmLight;
using System;

namespace PrireRa.IndustryToolDesktop.Models
{
    public class LogInfo : ObservableObject
    {
        public DateTime Time { get; set; }
        public string Content { get; set; }

        private bool _IsNewest;
        public bool IsNewest
        {
            get { return _IsNewest; }
            set { base.Set(ref _IsNewest, value); }
        }

    }
}
