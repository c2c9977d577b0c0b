/*
 * Static holder of process-wide services and settings. It holds a lazily created SQLite data
 * provider and internet checker, configuration values read once through ConfigHelper, an NLog
 * logger, and a registry scan for serial port names. Each lazy getter creates or reads its value
 * on first access and returns the cached value afterwards.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Helpers.Network;
using PrireRa.SoftwareRegister.Framework;
using Microsoft.Win32;
using NLog;

namespace PrireRa.IndustryToolDesktop.Helpers
{
	public class SystemEnvir
	{
		#region 静态属性声明区

		/// <summary>
		/// Backing field for DataProvider. It stays null until the first read creates and
		/// initializes it.
		/// </summary>
		private static IDataProvider _dataBaseAccess;

		private static InternetChecker _internetChecker;

		#region DLL引用区

		//在System.Runtime.InteropServices命名空间中
		[DllImport("user32.dll", EntryPoint = "SystemParametersInfo", SetLastError = true)]
		public static extern bool SystemParametersInfoSet(uint action, uint uiParam, uint vparam, uint init);
		#endregion

		public static string UserName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public static RegisterErrorCode RegisterState { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		#endregion

		#region 静态属性实现区

		public static IDataProvider DataProvider {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				if (_dataBaseAccess == null) {
					// Init runs once, immediately after creation, before the instance is returned
					// to any caller.
					_dataBaseAccess = new SQLiteDataBaseProvider();
					_dataBaseAccess.Init();
				}

				return _dataBaseAccess;
			}
		}

		public static InternetChecker InternetChecker
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				if (_internetChecker == null)
				{
					_internetChecker = new InternetChecker();
				}

				return _internetChecker;
			}
		}

		/// <summary>
		/// Null until the first read. It then caches the configured value, so the configuration key
		/// is read only once per process.
		/// </summary>
		private static byte? _MinSatCountToTakeOffVar;
		/// <summary>
		/// 解锁飞行器最小GPS卫星数量
		/// </summary>
		public static byte MinSatCountToTakeOff
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (!_MinSatCountToTakeOffVar.HasValue)
				{
					try
					{
						var str = ConfigHelper.ReadKeyValue(nameof(MinSatCountToTakeOff));
						byte res;
						// A missing key, unparsable text or any value below 10 all give 10. For
						// example, "8" gives 10 and "12" gives 12, so a returned value is never
						// below 10.
						if (!string.IsNullOrEmpty(str) && byte.TryParse(str, out res) && res >= 10)
						{
							_MinSatCountToTakeOffVar = res;
						}
						else
						{
							_MinSatCountToTakeOffVar = 10;
						}
					}
					catch (Exception e)
					{
					}
				}

				return _MinSatCountToTakeOffVar.Value;
			}
		}

		private static bool? _EnabledExtendDebug;
		/// <summary>
		/// 扩展调试模式是否已开启
		/// </summary>
		public static bool EnabledExtendDebug
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (!_EnabledExtendDebug.HasValue)
				{
					try
					{
						var status = ConfigHelper.ReadKeyValue(nameof(EnabledExtendDebug));
						// Only the exact string "Y" enables it. "y", "yes" or a missing key all
						// give false, and the result is cached like the satellite count.
						if (status == "Y")
						{
							_EnabledExtendDebug = true;
						}
						else
						{
							_EnabledExtendDebug = false;

						}
					}
					catch (Exception e)
					{

					}
				}

				return _EnabledExtendDebug.Value;
			}
		}

		private static Logger _Logger;
		public static Logger Logger
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (_Logger == null)
				{
					// GetCurrentClassLogger names the logger after the class containing this call,
					// SystemEnvir.
					_Logger = LogManager.GetCurrentClassLogger();
				}
				return _Logger;
			}
		}
		#endregion

		#region 静态方法声明区

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GetComList(IList<string> comsRef)
		{
			// Windows lists each present serial port as a value under this key, and the value data
			// is the port name, such as COM3.
			var keyCom = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DEVICEMAP\SERIALCOMM");
			// When the key is missing, comsRef is left as it was rather than cleared.
			if (keyCom != null) {
				//获取该注册表项内的所有值
				string[] sSubKeys = keyCom.GetValueNames();

				//建立队列，接收所有串口值
				comsRef.Clear();

				//把该注册表项所有值的值赋给队列
				for (int i = 0; i < sSubKeys.Length; i++) {
					// Each value's data, not its name, is added, so comsRef receives port names.
					string sVal = (string)keyCom.GetValue(sSubKeys[i]);
					comsRef.Add(sVal);
				}
			}
		}
		#endregion
	}
}
