namespace PrireRa.Communication
{
    using System;

    public class ExceptionThrownEventArgs : EventArgs
    {
        public ExceptionThrownEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
