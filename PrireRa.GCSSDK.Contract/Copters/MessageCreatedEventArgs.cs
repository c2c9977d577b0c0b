/*
 * Event data that holds a message string with a public setter.
 */
namespace PrireRa.Copters
{
    using System;

    public class MessageCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// There is no constructor, so Message stays null until someone assigns it.
        /// </summary>
        private string _message;

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
            }
        }
    }
}
