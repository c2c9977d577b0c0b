namespace PrireRa.Copters
{
    using System;

    /// <summary>
    /// 摄像机透传数据的回复
    /// </summary>
    public class CameraTransReplyEventArgs : EventArgs
    {
        public CameraTransReplyEventArgs(byte[] data, int dataLength)
        {
            Data = data;
            DataLength = dataLength;
        }

        public byte[] Data { get; }
        public int DataLength { get; }
    }
}
