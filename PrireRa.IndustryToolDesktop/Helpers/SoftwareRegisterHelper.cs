/*
 * Checks and stores a software license bound to the current machine. InitRegedit reads a stored
 * license string from the current user's registry and validates it. RegisterOnline posts a key and
 * a machine code to RegisterServerAddress, which callers set beforehand, validates the returned
 * license and saves it only if that check passes. Both paths go through ParseLicense. ParseLicense
 * decodes the license, records CurrentKey and LevelType, matches the machine code and then applies
 * trial or expiry rules. The state lives in static fields that all callers share.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;

using System.Net;
using System.Net.Http;
using PrireRa.SoftwareRegister.Framework;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    public class SoftwareRegisterHelper
    {
        private static LevelType m_LevelType;
        public static LevelType LevelType
        {
            get { return m_LevelType; }
            protected set { m_LevelType = value; }
        }
        /// <summary>
        /// Publicly write-only: outside code supplies the server URL, while only this class and its
        /// subclasses read it.
        /// </summary>
        private static string m_registerServerAddress;
        public static string RegisterServerAddress
        {
            protected get { return m_registerServerAddress; }
            set { m_registerServerAddress = value; }
        }

        private static string m_currentKey;
        public static string CurrentKey
        {
            get { return m_currentKey; }
            protected set { m_currentKey = value; }
        }

        /// <summary>
        /// Returns Failed when no license is stored; otherwise the stored string is validated
        /// again, which also refreshes CurrentKey and LevelType.
        /// </summary>
        public static RegisterErrorCode InitRegedit()
        {
            string engcodeSource = ReadSetting("Register", "EngineeringCode", string.Empty);

            if (!string.IsNullOrEmpty(engcodeSource))
            {
                return ParseLicense(engcodeSource);
            }

            return RegisterErrorCode.Failed;
        }

        /// <summary>
        /// The request JSON has AppCode 1 and a Content object that carries the key, the machine
        /// code and the given version; the other fields are fixed values.
        /// </summary>
        public static async Task<RegisterErrorCode> RegisterOnline(string key, string softwareVersion)
        {
            JObject appInfo = new JObject();
            appInfo.Add("AppCode", 1);

            JObject content = new JObject();
            content.Add("Key", key);
            content.Add("MessageType", 1);
            content.Add("FeatherCode", GenerateFeatherCode());
            content.Add("AppType", 1);
            content.Add("AppVersion", softwareVersion);
            content.Add("OSType", 1);
            content.Add("OSVersion", "xp");
            content.Add("ActCode", string.Empty);

            appInfo.Add("Content", content);
            // GZip-encoded responses are decompressed by the handler before ReadAsStringAsync
            // reads them.
            var handler = new HttpClientHandler() { AutomaticDecompression = System.Net.DecompressionMethods.GZip };
            using (var client = new HttpClient(handler))
            using (var httpContent = new StringContent(appInfo.ToString()))
            {
                try
                {
                    using (var response = await client.PostAsync(RegisterServerAddress, httpContent))
                    {
                        string str = await response.Content.ReadAsStringAsync();

                        if (!string.IsNullOrEmpty(str))
                        {
                            JObject regresult = JObject.Parse(str);

                            int code = (int)regresult["ResultCode"];
                            JToken body = regresult["Msg"];
                            // The outcome comes from Msg.ResultCode rather than the top-level
                            // ResultCode and is cast straight to RegisterErrorCode, so the
                            // server's numbers are used as enum values.
                            RegisterErrorCode resultCode = (RegisterErrorCode)((int)body["ResultCode"]);
                            if (resultCode == RegisterErrorCode.RegisterSucceed)
                            {
                                // The returned ActCode is checked locally and saved under
                                // Register/EngineeringCode only if that check also succeeds, so
                                // InitRegedit later re-reads only a license that passed; the local
                                // result is returned either way.
                                string registerConfuseStr = (string)body["ActCode"];
                                RegisterErrorCode localRegisterResultCode = ParseLicense(registerConfuseStr);
                                if (localRegisterResultCode == RegisterErrorCode.RegisterSucceed)
                                {
                                    WriteSetting("Register", "EngineeringCode", registerConfuseStr);
                                }
                                return localRegisterResultCode;
                            }
                            else
                            {
                                return resultCode;
                            }
                        }
                        else
                        {
                            return RegisterErrorCode.ServerErrorContext;
                        }
                    }
                }
                catch (HttpListenerException ex)
                {
                    LogHelper.MainLog.Error(ex);
                    return RegisterErrorCode.ServerConnectFail;
                }
                catch (HttpRequestException ex)
                {

                    LogHelper.MainLog.Error(ex);
                    // This one HResult value maps to ServerConnectFail; any other
                    // HttpRequestException becomes ServerRespondError.
                    if (ex.HResult == -2146233088)
                    {
                        return RegisterErrorCode.ServerConnectFail;
                    }
                    return RegisterErrorCode.ServerRespondError;
                }
                catch (JsonReaderException ex)
                {
                    LogHelper.MainLog.Error(ex);
                    return RegisterErrorCode.ServerErrorContext;
                }
                catch (CryptographicException)
                {
                    // Reported as Failed and, unlike the other cases, not logged; exceptions of
                    // other types, such as a FormatException from int.Parse in ParseLicense, are
                    // not caught and reach the caller.
                    return RegisterErrorCode.Failed;
                }
            }
        }

        /// <summary>
        /// An empty or null string returns Failed. Otherwise LicenseConverter splits the string
        /// into an encrypted part and its key, the part is DES-decrypted and split on '|': field 0
        /// is the machine code, 1 the RegType, 2 an end time or an expiry number, and the optional
        /// field 3 the LevelType.
        /// </summary>
        private static RegisterErrorCode ParseLicense(string licenseConfused)
        {
            if (!string.IsNullOrEmpty(licenseConfused))
            {
                string licenseSource = null;
                string key = null;
                LicenseConverter.ToSourceLicense(licenseConfused, ref licenseSource, ref key);
                // CurrentKey is set before decryption and the machine check, so it changes even
                // when the license is later rejected.
                CurrentKey = key;

                string deDesLicense = Encryption.DesDecrypt(licenseSource, key);
                string[] licenseContent = deDesLicense.Split('|');

                string featherCode = licenseContent[0];
                RegType regType = (RegType)int.Parse(licenseContent[1]);

                // With four or more fields, LevelType is updated and a LevelTypeChangedMvvmMsg is
                // broadcast through the MVVM Light messenger, again before the machine code is
                // checked.
                if (licenseContent.Length >= 4)
                {
                    LevelType = (LevelType)int.Parse(licenseContent[3]);
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new ViewModel.LevelTypeChangedMvvmMsg());
                }
                //校验机器码
                if (featherCode.Contains(GenerateFeatherCode()))
                {
                    // Reached only when the license's machine field contains this machine's code
                    // as a substring, so a field such as "A@@@B@@@" matches machine B.
                    switch (regType)
                    {
                        case RegType.Infinite://终身
                            return RegisterErrorCode.RegisterSucceed;
                        case RegType.Trial:
                            // Trial: runningTime starts at now and is raised to the latest time
                            // stored in the marker files, so a clock set back behind a recorded
                            // time still counts the later one.
                            DateTime runningTime = DateTime.Now;
                            DateTime newRunningTime = DateTime.Now;
                            // One marker file sits in the application folder, the other at the
                            // root of the current drive.
                            string[] files = new[] {
                                Path.Combine (AppDomain.CurrentDomain.BaseDirectory,@"System.Configuration.dll"),
                                @"\System.EventLog.dll"
                            };
                            foreach (string file in files)
                            {
                                if (File.Exists(file))
                                {
                                    // A text that does not parse leaves newRunningTime at
                                    // DateTime.MinValue, which never beats runningTime.
                                    DateTime.TryParse(File.ReadAllText(file), out newRunningTime);
                                    if (newRunningTime > runningTime)
                                    {
                                        runningTime = newRunningTime;
                                    }
                                }
                            }

                            // Succeeds only when field 2 parses as a date and runningTime is not
                            // after it; an end time one second before runningTime gives
                            // TrailExpires.
                            RegisterErrorCode result = DateTime.TryParse(licenseContent[2], out DateTime oldEndTime) && runningTime <= oldEndTime ?
                                RegisterErrorCode.RegisterSucceed : RegisterErrorCode.TrailExpires;

                            // newRunningTime here holds the value read from the last existing file
                            // (MinValue if it did not parse), or the second DateTime.Now when
                            // neither file exists.
                            if (runningTime >= newRunningTime)
                            {
                                // The sortable format parses back with DateTime.TryParse on the
                                // next check.
                                string newText = runningTime.ToString("yyyy-MM-dd HH:mm:ss");
                                foreach (string file in files)
                                {
                                    CreateHiddenFile(file, newText);
                                }
                            }
                            return result;
                        case RegType.Expires:
                            // Expires: a zero or unparsable number in field 2, or one below the
                            // stored number, gives Expires; e.g. license 5 with stored 3 succeeds,
                            // license 2 with stored 3 does not.
                            int.TryParse(licenseContent[2], out int newExpires);
                            // The stored number comes from Register/EngineeringCode with the
                            // default "0"; a value that does not parse counts as 0.
                            int.TryParse(ReadSetting("Register", "EngineeringCode", "0"), out int lastExpires);
                            RegisterErrorCode newResult = newExpires == 0 || newExpires < lastExpires ? RegisterErrorCode.Expires : RegisterErrorCode.RegisterSucceed;
                            return newResult;
                        case RegType.InvalideLicense:
                            return RegisterErrorCode.Failed;
                        default:
                            return RegisterErrorCode.Failed;
                    }
                }
                else//与当前机器码不符
                {
                    return RegisterErrorCode.Failed;
                }
            }
            else
            {
                return RegisterErrorCode.Failed;
            }
        }

        /// <summary>
        /// Creates HKCU\software\prireRa\&lt;section&gt; if needed and stores the value as a
        /// string; returns false when the key is null or SetValue throws, and closes the key
        /// whenever it was obtained.
        /// </summary>
        private static bool WriteSetting(string section, string key, string val)
        {
            RegistryKey hkcu = Registry.CurrentUser.CreateSubKey(@"software\prireRa\" + section);
            if (hkcu != null)
            {
                try
                {
                    hkcu.SetValue(key, val);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    hkcu.Close();
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns def when the subkey is missing or the value is null or empty; otherwise returns
        /// the value's string form.
        /// </summary>
        private static string ReadSetting(string section, string Key, string def)
        {
            RegistryKey hkcu = Registry.CurrentUser.OpenSubKey(@"software\prireRa\" + section);
            if (hkcu != null)
            {
                var obj = hkcu.GetValue(Key, def);
                hkcu.Close();
                if (!string.IsNullOrEmpty(obj?.ToString()))
                {
                    return obj.ToString();
                }
            }

            return def;
        }

        /// <summary>
        /// The machine code is the CPU ID with an "@@@" suffix, which ParseLicense looks for with
        /// Contains.
        /// </summary>
        private static string GenerateFeatherCode()
        {
            LogHelper.MainLog.Debug(@"HardwareInfoHelper_GetCpuID Start");
            string featherCode = HardwareInfoHelper.GetCpuID() + @"@@@";
            LogHelper.MainLog.Debug(@"HardwareInfoHelper_GetCpuID Done");
            return featherCode;
        }

        /// <summary>
        /// Deleting first matters because File.WriteAllText throws on an existing hidden file.
        /// Every exception is swallowed, so the caller gets no sign that a write failed.
        /// </summary>
        private static void CreateHiddenFile(string file, string content)
        {
            try
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
                File.WriteAllText(file, content);
                FileInfo info = new FileInfo(file);
                if (info.Exists)
                {
                    info.Attributes = FileAttributes.Hidden;
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
