/*
 * Concatenates the source files, in enumeration order, byte for byte into one destination file,
 * copying in 1 KB chunks. Success returns true. Any exception, such as a missing source, deletes
 * the partial destination and returns false. An empty source list produces an empty file and
 * returns true.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// 将多个文件打包为一个文件的帮助器
    /// </summary>
    static class PackFileHelper
    {
        /// <summary>
        /// 打包文件到一个文件，成功返回true
        /// </summary>
        /// <param name="filenamesSrc"></param>
        /// <param name="newFilename"></param>
        /// <returns></returns>
        public static bool ToPackAsOneFile(this IEnumerable<string> filenamesSrc, string newFilename)
        {
            try
            {
                // FileMode.Create truncates an existing destination, so earlier contents are
                // overwritten rather than appended to.
                using (FileStream destination=new FileStream(newFilename, FileMode.Create))
                {
                    byte[] buffer = new byte[1024];
                    foreach (var item in filenamesSrc)
                    {
                        using (FileStream sourceStream=new FileStream(item,FileMode.Open,FileAccess.Read))
                        {
                            int totalCount = 0;
                            int readCount;
                            do
                            {
                                // Read returns 0 only at end of stream, which ends the loop. Short
                                // reads are written with their actual count.
                                readCount = sourceStream.Read(buffer, 0, buffer.Length);
                                if (readCount > 0)
                                {
                                    destination.Write(buffer, 0, readCount);
                                    totalCount += readCount;
                                }
                            } while (readCount>0);
                        }
                    }
                }
                return true;
            }
            catch (Exception) 
            {
                try
                {
                    // A failure to delete is swallowed, so the method still returns false and may
                    // leave a partial file behind.
                    File.Delete(newFilename);
                }
                catch { }
                return false;
            }
            
        }
    }
}
