namespace PrireRa.Helpers
{
    public static class GetBitValueHelper
    {
        /// <summary>
        /// 取 bit 位起的一位（twoBits 为 true 时两位）的值
        /// </summary>
        public static int GetBitsAsInt(this byte value, int bit, bool twoBits)
        {
            return (value >> bit) & (twoBits ? 0x03 : 0x01);
        }
    }
}
