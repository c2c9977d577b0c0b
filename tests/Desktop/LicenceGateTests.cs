using System;
using System.Security.Cryptography;
using Microsoft.Win32;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.SoftwareRegister.Framework;
using Xunit;

namespace DorreVia.Tests.Desktop
{
    /// <summary>
    /// The licence gate refuses a stored licence it can't read: SoftwareRegisterHelper.InitRegedit reads it
    /// (HKCU\software\prireRa\Register\EngineeringCode) and leaves the level at UnRegister (none stored: StartChainTests).
    /// </summary>
    public class LicenceGateTests : IDisposable
    {
        private const string KeyPath = @"software\prireRa\Register";
        private const string ValueName = "EngineeringCode";
        private readonly object _saved;

        public LicenceGateTests()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                _saved = key.GetValue(ValueName);
                key.DeleteValue(ValueName, false);
            }
        }

        public void Dispose()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                key.DeleteValue(ValueName, false);
                if (_saved != null)
                {
                    key.SetValue(ValueName, _saved);
                }
            }
        }

        private static void StoreLicence(string text)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                key.SetValue(ValueName, text);
            }
        }

        [Fact]
        public void MalformedLicenceIsRejected()
        {
            StoreLicence("not-a-licence");
            Assert.Throws<ArgumentOutOfRangeException>(() => SoftwareRegisterHelper.InitRegedit());
            Assert.Equal(LevelType.UnRegister, SoftwareRegisterHelper.LevelType);
        }

        [Fact]
        public void LicenceThatFailsToDecryptIsRejected()
        {
            string registerKey = "0123456789ABCDEF0123456789ABCDEF";
            StoreLicence(registerKey + "q83vEjRWeJD+3LqYdlQyEA==");
            Assert.Throws<CryptographicException>(() => SoftwareRegisterHelper.InitRegedit());
            Assert.Equal(registerKey, SoftwareRegisterHelper.CurrentKey);
            Assert.Equal(LevelType.UnRegister, SoftwareRegisterHelper.LevelType);
        }
    }
}
