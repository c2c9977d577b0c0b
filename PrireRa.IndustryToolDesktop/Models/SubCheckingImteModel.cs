/*
 * Extends ParamModel with a check type, fixed values, a tip and a link back to its main checking
 * item. Of the members added here, only IsInvaildValue raises PropertyChanged.
 */
using PrireRa.CommercialServices.Models;
using System.Collections.Generic;

namespace PrireRa.IndustryToolDesktop.Models
{
    public class SubCheckingImteModel : ParamModel
    {
        public List<float> FixValues { get; set; }

        public CheckParamType CheckType { get; set; }

        public string Tip { get; set; }

        private bool _isInvaildValue;
        public bool IsInvaildValue
        {
            get { return _isInvaildValue; }
            set { Set(nameof(IsInvaildValue), ref _isInvaildValue, value); }
        }

        public MainCheckingItemModelBase MainItem { get; set; }
    }
}
