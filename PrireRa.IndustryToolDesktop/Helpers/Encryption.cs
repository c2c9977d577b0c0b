using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    public static class Encryption
    {
        /// <summary>
        /// DES 解密 Base64 密文; 密钥与向量取 key 的前 8 个字符. 密钥不符时抛出 CryptographicException
        /// </summary>
        public static string DesDecrypt(string decryptString, string key)
        {
            byte[] rgbKey = Encoding.UTF8.GetBytes(key.Substring(0, 8));
            byte[] input = Convert.FromBase64String(decryptString);
            using (var des = new DESCryptoServiceProvider())
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, des.CreateDecryptor(rgbKey, rgbKey), CryptoStreamMode.Write))
                {
                    cs.Write(input, 0, input.Length);
                    cs.FlushFinalBlock();
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
    }
}
