namespace PrireRa.IndustryToolDesktop.Helpers
{
    using PrireRa.CommercialServices.Models;
    using PrireRa.Copter.ClientSdk;
    using PrireRa.IndustryToolDesktop.Models;
    using PrireRa.IndustryToolDesktop.ViewModels;
    using PrireRa.Http.Common;
    using PrireRa.Http.Common.Logs;
    using PrireRa.Http.Common.PublicModels;
    using PrireRaCore.Models.Types;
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
