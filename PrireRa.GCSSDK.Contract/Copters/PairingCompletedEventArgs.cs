/*
 * Event data that reports the result of a pairing together with two integer identifiers.
 */
namespace PrireRa.Copters
{
    using System;

    public class PairingCompletedEventArgs : EventArgs
    {
        private bool _isSuccessful;
        private int _rxId;
        private int _txId;

        /// <summary>
        /// No values are checked, so a failed pairing can still carry any rxId and txId, including
        /// zero or negative ones.
        /// </summary>
        public PairingCompletedEventArgs(bool isSuccessful, int rxId, int txId)
        {
            IsSuccessful = isSuccessful;
            RxID = rxId;
            TxID = txId;
        }

        public bool IsSuccessful
        {
            get
            {
                return _isSuccessful;
            }
            // All three setters are public, so any handler can change the values that later
            // handlers read.
            set
            {
                _isSuccessful = value;
            }
        }

        public int RxID
        {
            get
            {
                return _rxId;
            }
            set
            {
                _rxId = value;
            }
        }

        public int TxID
        {
            get
            {
                return _txId;
            }
            set
            {
                _txId = value;
            }
        }
    }
}
