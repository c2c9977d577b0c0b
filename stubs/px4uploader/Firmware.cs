// Stand-in for px4uploader (Mission Planner's PX4 firmware uploader, not served here): a firmware image read
// from a .px4 file (JSON: board_id, image = base64 of the zlib-compressed binary).
using System;
using System.IO;
using System.IO.Compression;
using Newtonsoft.Json.Linq;

namespace px4uploader
{
    public class Firmware
    {
        public int board_id;
        public byte[] imagebyte;

        public static Firmware ProcessFirmware(string path)
        {
            var json = JObject.Parse(File.ReadAllText(path));
            var zipped = Convert.FromBase64String((string)json["image"]);
            using (var input = new MemoryStream(zipped, 2, zipped.Length - 2)) // zlib header, then deflate
            using (var deflate = new DeflateStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                deflate.CopyTo(output);
                while (output.Length % 4 != 0)
                {
                    output.WriteByte(0xFF);
                }
                return new Firmware { board_id = (int)json["board_id"], imagebyte = output.ToArray() };
            }
        }

        /// <summary>CRC32 (IEEE, no final inversion, as the bootloader's GET_CRC) of the image padded with 0xFF to the flash size</summary>
        public uint crc(int padlen)
        {
            uint state = 0;
            for (int i = 0; i < padlen; i++)
            {
                state = Crc32(i < imagebyte.Length ? imagebyte[i] : (byte)0xFF, state);
            }
            return state;
        }

        private static uint Crc32(byte b, uint state)
        {
            state ^= b;
            for (int k = 0; k < 8; k++)
            {
                state = (state & 1) != 0 ? (state >> 1) ^ 0xEDB88320 : state >> 1;
            }
            return state;
        }
    }
}
