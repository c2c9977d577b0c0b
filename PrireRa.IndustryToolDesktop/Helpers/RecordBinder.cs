/*
 * Plain holder that pairs a Record with a CopterModel; it has no logic, and both properties stay
 * null until a caller assigns them.
 */
namespace PrireRa.IndustryToolDesktop.Helpers
{
    using PrireRa.CommercialServices.Models;
    using PrireRa.IndustryToolDesktop.Models;
    using PrireRa.Http.Common;
    using GalaSoft.MvvmLight.Messaging;
    using System.Data.SqlTypes;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Windows;

    public class RecordBinder
    {
        public RecordBinder() { }

        public Record Record { get; set; }
        public CopterModel CopterEty { get; set; }
    }
}
