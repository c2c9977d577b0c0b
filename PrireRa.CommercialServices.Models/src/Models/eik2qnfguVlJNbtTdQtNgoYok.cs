using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using Windows.Storage.Streams;

namespace eRU6lxQTm5EVxiLl0l
{
    internal class StringDecryptor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static StringDecryptor()
        {
            decryptedStrings = new byte[0];
            reservedBufferA = new byte[0];
            reservedBufferB = new byte[0];
        }

        #region CoreLogic

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NoOp()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] GetEmptyBufferA()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] GetEmptyBufferB()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] GetDecoyBytes1()
        {
            string @as = "{11111-22222-20001-00001}";
            bool flag = "{11111-22222-20001-00001}".Length > 0;
            byte[] result;
            if (flag)
            {
                result = new byte[]
                {
                        1,
                        2
                };
            }
            else
            {
                result = new byte[]
                {
                        1,
                        2
                };
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] GetDecoyBytes2()
        {
            string @as = "{11111-22222-20001-00002}";
            bool flag = "{11111-22222-20001-00002}".Length > 0;
            byte[] result;
            if (flag)
            {
                result = new byte[]
                {
                        1,
                        2
                };
            }
            else
            {
                result = new byte[]
                {
                        1,
                        2
                };
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] GetDecoyBytes3()
        {
            string @as = "{11111-22222-30001-00001}";
            bool flag = "{11111-22222-30001-00001}".Length > 0;
            byte[] result;
            if (flag)
            {
                result = new byte[]
                {
                        1,
                        2
                };
            }
            else
            {
                result = new byte[]
                {
                        1,
                        2
                };
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] GetDecoyBytes4()
        {
            string @as = "{11111-22222-30001-00002}";
            bool flag = "{11111-22222-30001-00002}".Length > 0;
            byte[] result;
            if (flag)
            {
                result = new byte[]
                {
                        1,
                        2
                };
            }
            else
            {
                result = new byte[]
                {
                        1,
                        2
                };
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringDecryptor()
        {
        }

        #endregion
        #region OnlyLogic_D

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Marker(typeof(StringDecryptor.MarkerAttribute.Tag<object>[]))]
        internal static string GetString(int offset)
        {
            if (decryptedStrings.Length == 0)
            {
                Type ownType = GetTypeFromHandle(typeof(StringDecryptor).TypeHandle);
                object ownAssembly = GetAssembly(GetTypeInfo(ownType));
                object resource = GetResourceStream(ownAssembly, "FtYL3xrgJadbG36HoF.1Kpcdw7tc2A76pIk78");
                BinaryReader reader = new BinaryReader((Stream)resource);
                SetPosition(GetBaseStream(reader), 0L);
                int byteCount = (int)GetLength(GetBaseStream(reader));
                byte[] encrypted = (byte[])ReadBytes(reader, byteCount);

                byte[] key = new byte[32];
                byte[] iv = new byte[]
                {
                    78, 176, 74, 202, 43, 125, 63, 82,
                    150, 79, 238, 166, 215, 185, 96, 184
                };
                ReverseArray(iv);

                Type tokenType = GetTypeFromHandle(typeof(StringDecryptor).TypeHandle);
                byte[] token = (byte[])GetPublicKeyToken(GetAssemblyName(GetAssembly(GetTypeInfo(tokenType))));
                if (token != null && token.Length > 0)
                {
                    iv[1] = token[0];
                    iv[3] = token[1];
                    iv[5] = token[2];
                    iv[7] = token[3];
                    iv[9] = token[4];
                    iv[11] = token[5];
                    iv[13] = token[6];
                    iv[15] = token[7];
                }

                object provider = OpenSymmetricAlgorithm("AES_CBC_PKCS7");
                object cryptoKey = CreateKey(provider, CreateBuffer(key));
                object ivBuffer = CreateBuffer(iv);
                object dataBuffer = CreateBuffer(encrypted);
                IBuffer decrypted = (IBuffer)DecryptBuffer(cryptoKey, dataBuffer, ivBuffer);
                byte[] plain = null;
                CryptographicBuffer.CopyToByteArray(decrypted, out plain);
                decryptedStrings = plain;
            }

            int stringLength = ReadInt32(decryptedStrings, offset);
            try
            {
                return (string)DecodeString(GetUnicodeEncoding(), decryptedStrings, offset + 4, stringLength);
            }
            catch
            {
                return "";
            }
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Marker(typeof(StringDecryptor.MarkerAttribute.Tag<object>[]))]
        private static byte[] DecryptBlock(byte[] data)
        {
            SymmetricKeyAlgorithmProvider symmetricKeyAlgorithmProvider = SymmetricKeyAlgorithmProvider.OpenAlgorithm("AES_CBC_PKCS7");
            CryptographicKey cryptographicKey = symmetricKeyAlgorithmProvider.CreateSymmetricKey(CryptographicBuffer.CreateFromByteArray(new byte[32]));
            IBuffer bufferIV = CryptographicBuffer.CreateFromByteArray(new byte[]
            {
                102,
                132,
                127,
                234,
                252,
                62,
                129,
                191,
                238,
                37,
                144,
                107,
                87,
                55,
                246,
                11
            });
            IBuffer buffer = CryptographicBuffer.CreateFromByteArray(data);
            IBuffer buffer2 = CryptographicEngine.Decrypt(cryptographicKey, buffer, bufferIV);
            byte[] result = null;
            CryptographicBuffer.CopyToByteArray(buffer2, out result);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] ComputeMd5(byte[] data)
        {
            IBuffer input = CryptographicBuffer.CreateFromByteArray(data);
            HashAlgorithmProvider provider = HashAlgorithmProvider.OpenAlgorithm(HashAlgorithmNames.Md5);
            IBuffer hash = provider.HashData(input);
            byte[] result;
            CryptographicBuffer.CopyToByteArray(hash, out result);
            return result;
        }

        #region base64

        internal class IntegrityCheck
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            [StringDecryptor.Marker(typeof(StringDecryptor.MarkerAttribute.Tag<object>[]))]
            internal static void Verify()
            {
                if (IntegrityCheck.EncryptToBase64(Convert.ToBase64String(typeof(StringDecryptor).GetTypeInfo().Assembly.GetName().GetPublicKeyToken()), StringDecryptor.GetString(120)) != StringDecryptor.GetString(126))
                {
                    while (true)
                    {
                        IntegrityCheck.Verify();
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            [StringDecryptor.Marker(typeof(StringDecryptor.MarkerAttribute.Tag<object>[]))]
            internal static string EncryptToBase64(string text, string secret)
            {
                byte[] bytes = Encoding.Unicode.GetBytes(text);
                byte[] array = bytes;
                byte[] keyBytes = new byte[32];
                byte[] ivBytes = ComputeMd5(Encoding.Unicode.GetBytes(secret));
                SymmetricKeyAlgorithmProvider provider = SymmetricKeyAlgorithmProvider.OpenAlgorithm(StringDecryptor.GetString(134));
                CryptographicKey key = provider.CreateSymmetricKey(CryptographicBuffer.CreateFromByteArray(keyBytes));
                IBuffer ivBuffer = CryptographicBuffer.CreateFromByteArray(ivBytes);
                IBuffer dataBuffer = CryptographicBuffer.CreateFromByteArray(array);
                IBuffer encrypted = CryptographicEngine.Encrypt(key, dataBuffer, ivBuffer);
                return CryptographicBuffer.EncodeToBase64String(encrypted);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public IntegrityCheck()
            {
                eKuS7MbFL8LqLnX6Gr.ekBUWa6FD92LbYK26j.fTnCNSu9AW6X8();
            }
        }

        #endregion

        #region Inject

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Type GetTypeFromHandle(RuntimeTypeHandle handle)
        {
            return Type.GetTypeFromHandle(handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTypeInfo(System.Type type)
        {
            return type.GetTypeInfo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAssembly(object typeInfo)
        {
            return ((TypeInfo)typeInfo).Assembly;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResourceStream(object assembly, object name)
        {
            return ((Assembly)assembly).GetManifestResourceStream((string)name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBaseStream(object reader)
        {
            return ((BinaryReader)reader).BaseStream;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPosition(object stream, long position)
        {
            ((Stream)stream).Position = position;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long GetLength(object stream)
        {
            return ((Stream)stream).Length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadBytes(object reader, int count)
        {
            return ((BinaryReader)reader).ReadBytes(count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ReverseArray(object array)
        {
            Array.Reverse((Array)array);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAssemblyName(object assembly)
        {
            return ((Assembly)assembly).GetName();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPublicKeyToken(object assemblyName)
        {
            return ((AssemblyName)assemblyName).GetPublicKeyToken();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object OpenSymmetricAlgorithm(object algorithm)
        {
            return SymmetricKeyAlgorithmProvider.OpenAlgorithm((string)algorithm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateBuffer(object bytes)
        {
            return CryptographicBuffer.CreateFromByteArray((byte[])bytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateKey(object provider, object keyBuffer)
        {
            return ((SymmetricKeyAlgorithmProvider)provider).CreateSymmetricKey((IBuffer)keyBuffer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object DecryptBuffer(object key, object data, object iv)
        {
            return CryptographicEngine.Decrypt((CryptographicKey)key, (IBuffer)data, (IBuffer)iv);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ReadInt32(object bytes, int index)
        {
            return BitConverter.ToInt32((byte[])bytes, index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUnicodeEncoding()
        {
            return Encoding.Unicode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object DecodeString(object encoding, object bytes, int index, int count)
        {
            return ((Encoding)encoding).GetString((byte[])bytes, index, count);
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AlwaysTrue()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AlwaysFalse()
        {
            return false;
        }

        internal class MarkerAttribute : System.Attribute
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            [StringDecryptor.Marker(typeof(StringDecryptor.MarkerAttribute.Tag<object>[]))]
            public MarkerAttribute(object argument)
            {
                eKuS7MbFL8LqLnX6Gr.ekBUWa6FD92LbYK26j.fTnCNSu9AW6X8();
            }

            internal class Tag<T>
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                public Tag()
                {
                    eKuS7MbFL8LqLnX6Gr.ekBUWa6FD92LbYK26j.fTnCNSu9AW6X8();
                }
            }
        }
        #region More base64

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Marker(typeof(StringDecryptor.MarkerAttribute.Tag<object>[]))]
        internal static string DecodeBase64Unicode(string encoded)
        {
            "{11111-22222-50001-00000}".Trim();
            byte[] bytes = Convert.FromBase64String(encoded);
            return Encoding.Unicode.GetString(bytes, 0, bytes.Length);
        }

        #endregion
        private static byte[] decryptedStrings;

        private static byte[] reservedBufferA;

        private static byte[] reservedBufferB;
    }
}
