/*
 * Declares the managed bindings to the native library hivintek-netsdk.dll: the status and capacity
 * constants, the extern entry points, and the structs, enums and callback delegates whose memory
 * layouts those entry points exchange with native code. Every method is a P/Invoke declaration
 * with no managed body, so each call goes straight through the interop marshaler. The marshaler
 * copies ref structs out to native memory and back, converts strings to ANSI, and lays fixed-size
 * arrays and strings inline. Most entry points take an int handle as their first argument. The
 * Login, StreamConnect, Open*, Start* and QueryFile/QueryLog families return or take the handles
 * and indexes that later calls of the same family consume.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;


namespace InfraredCameraPlayer
{
	/// <summary>
	/// A static container only: every member is a constant, an extern declaration or a nested type,
	/// so there is no instance state and no initialization order to respect. The runtime loads the
	/// library on the first extern call. If the DLL cannot be found, the error surfaces at that
	/// call as DllNotFoundException, not when the class is first touched.
	/// </summary>
	public static class HVTNetInterface
	{
		/// <summary>
		/// Success is declared as uint while the failure codes are int. Comparing an int result
		/// with it widens both sides to long, so a result of 0 matches and every negative failure
		/// code, such as -2147483648, compares unequal rather than wrapping to a large unsigned
		/// value.
		/// </summary>
		public const uint HVT_SUCCESS = 0u;

		/// <summary>
		/// The failure codes start at int.MinValue (bit pattern 0x80000000) and count upward by
		/// one: HVT_FAILURE_NOT_LOGIN is 0x80000001 and HVT_FAILURE_NOT_EXIST is 0x80000007. All of
		/// them are therefore negative, and a check for result &lt; 0 covers the whole set.
		/// </summary>
		public const int HVT_FAILURE = -2147483648;

		public const int HVT_FAILURE_NOT_LOGIN = -2147483647;

		public const int HVT_FAILURE_NET = -2147483646;

		public const int HVT_FAILURE_EXCEPTION = -2147483645;

		public const int HVT_FAILURE_ERR_PARAM = -2147483644;

		public const int HVT_FAILURE_CACHING = -2147483643;

		public const int HVT_FAILURE_END = -2147483642;

		public const int HVT_FAILURE_NOT_EXIST = -2147483641;

		/// <summary>
		/// These capacity limits reappear as literal SizeConst values on the nested structs, for
		/// example 2 for alarm_in_type, 4 for spots, 10 for area points and 32 for online users.
		/// The attributes use literals, not these constants, so changing a constant here resizes no
		/// marshaled array; both places must be edited together.
		/// </summary>
		public const int HVT_MAX_ALRM_TERM_IN = 2;

		public const int HVT_MAX_ALARM_TERM_OUT = 2;

		public const int HVT_MAX_TEMP_SPOT = 4;

		public const int HVT_MAX_TEMP_LINE = 2;

		public const int HVT_MAX_TEMP_AREA = 4;

		public const int HVT_MAX_AREA_POINT = 10;

		public const int HVT_MAX_RZ_POINT = 10;

		public const int HVT_MAX_STORAGE_NUM = 4;

		public const int HVT_MAX_ONLINE_USER_NUM = 32;

		public const int HVT_MAX_GRAY_ALARM = 4;

		public const int HVT_MAX_ALARM_TARGET = 5;

		public const int HVT_MAGIC_FLAG = 869059635;

		/// <summary>
		/// Every DllImport below names this constant, so all entry points resolve against one
		/// library file found through the normal native search path.
		/// </summary>
		private const string HVTNetDllName = "hivintek-netsdk.dll";

		/// <summary>
		/// Passing the string by ref makes the marshaler send a pointer to an ANSI string pointer,
		/// then build a new managed string from whatever pointer the native side leaves there.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern void HVT_GetLastErrorStr(int handle, ref string errStr);

		/// <summary>
		/// Like every import here, this uses the default Winapi calling convention and the default
		/// Ansi character set, since neither DllImport attribute overrides them.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_Init();

		/// <summary>
		/// The string parameters carry no MarshalAs attribute but still go out as null-terminated
		/// ANSI strings, because Ansi is the default character set for DllImport. Characters that
		/// the current ANSI code page cannot represent are altered during conversion.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_Login(string ipAddr, int port, string name, string passwd);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_Logout(int handle);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_Exit();

		/// <summary>
		/// rights is passed as its underlying int: HVT_UR_ADMIN is 0 and HVT_UR_NORMAL is 1. The
		/// explicit LPStr attributes produce the same ANSI conversion the default would.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_AddUser(int handle, HVTNetInterface.HVT_USER_RIGHT_EN rights, [MarshalAs(UnmanagedType.LPStr)] string user, [MarshalAs(UnmanagedType.LPStr)] string passwd);

		/// <summary>
		/// The struct travels both ways by ref. Its users array must hold exactly 8 elements,
		/// because a ByValArray field is only marshaled when its length matches SizeConst. After
		/// the call the marshaler copies count and all eight entries back from native memory.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetUsers(int handle, ref HVTNetInterface.HVT_USER_S users);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_DelUser(int handle, [MarshalAs(UnmanagedType.LPStr)] string user);

		/// <summary>
		/// All three strings are converted to ANSI separately. An empty managed string is still
		/// sent as a valid pointer to a lone terminator.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_ChgUserPasswd(int handle, [MarshalAs(UnmanagedType.LPStr)] string user, [MarshalAs(UnmanagedType.LPStr)] string old_passwd, [MarshalAs(UnmanagedType.LPStr)] string new_passwd);

		/// <summary>
		/// Get and Set share the same six-int HVT_DATE_TIME_S, so a value read here can be edited
		/// and passed straight to HVT_SetDateTime.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetDateTime(int handle, ref HVTNetInterface.HVT_DATE_TIME_S dt);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetDateTime(int handle, ref HVTNetInterface.HVT_DATE_TIME_S dt);

		/// <summary>
		/// Both outputs are uint refs, so values above int.MaxValue arrive intact instead of
		/// turning negative.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetTimeOfDay(int handle, ref uint sec, ref uint usec);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_DebugMessage([MarshalAs(UnmanagedType.LPStr)] string msg);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_RebootTempCore(int handle);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_RebootSystem(int handle);

		/// <summary>
		/// Both enums go as ints. HVT_IT_RDAT and HVT_IT_IRDATA share the value 1, so either name
		/// selects the same input.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_Record(int handle, HVTNetInterface.HVT_INPUT_TYPE_EN type, HVTNetInterface.HVT_RECORD_TYPE_EN action);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_Snap(int handle, HVTNetInterface.HVT_INPUT_TYPE_EN type);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_AlarmOut(int handle, int port, int open);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_RestoreDefault(int handle, HVTNetInterface.HVT_RESTORE_TYPE_EN type);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetBrightness(int handle, int brightness);

		/// <summary>
		/// The brightness, contrast, saturation and focus-speed setters each take one plain int.
		/// HVT_GetImagePara reads the same four values back together as one struct.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetConstrast(int handle, int constrast);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetSaturation(int handle, int saturation);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetFocusSpeed(int handle, int speed);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetPalatteId(int handle, int id);

		/// <summary>
		/// Polarity goes as its enum value: HVT_PP_WHITE_HOT is 0 and HVT_FA_BLACK_HOT is 1.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetPalattePolarity(int handle, HVTNetInterface.HVT_PALETTE_POLARITY_EN polarity);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetIsoThermal(int handle, int temp, int height);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetPaletteLowerLimit(int handle, int temp);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetPaletteUperLimit(int handle, int temp);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetImagePara(int handle, ref HVTNetInterface.HVT_IMAGE_PARA_S param);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetPallattePara(int handle, ref HVTNetInterface.HVT_PALLATTE_PARA_S pallete);

		/// <summary>
		/// Passed by ref even though it carries a command, so the marshaler copies the three ints
		/// back after the call and the caller's struct may hold different values afterwards.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_DoDetectorZoom(int handle, ref HVTNetInterface.HVT_DETECTOR_ZOOM_S zoom);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_DoDetectorFreeze(int handle, int freeze);

		/// <summary>
		/// Key and state are separate enums, so one key action is two calls, one with HVT_DKS_PRESS
		/// (0) and one with HVT_DKS_RELEASE (1).
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_DoDetectorKey(int handle, HVTNetInterface.HVT_DETECTOR_KEY_EN key, HVTNetInterface.HVT_DETECTOR_KEY_STATE_EN state);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_DetectorSave(int handle);

		/// <summary>
		/// SetConf changes the one setting chosen by conf, while GetConf fills every field of
		/// HVT_DETECTOR_CONF_S at once. The enum's ordinal equals the field's position, so
		/// HVT_DK_CONTRAST, value 17, pairs with contrast, the eighteenth int at byte offset 68.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_DetectorSetConf(int handle, HVTNetInterface.HVT_DETECTOR_CONF_EN conf, int value);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_DetectorGetConf(int handle, ref HVTNetInterface.HVT_DETECTOR_CONF_S conf);

		/// <summary>
		/// The StringBuilder is the output buffer. The marshaler hands native code a buffer sized
		/// from its Capacity and copies the characters up to the first null back in. The signature
		/// carries no length, so the caller must give it enough capacity beforehand.
		/// </summary>
		[DllImport(HVTNetDllName, CharSet = CharSet.Ansi)]
		public static extern int HVT_GetDetectorVersion(int handle, [MarshalAs(UnmanagedType.LPStr)] StringBuilder ver);

		/// <summary>
		/// The target and the action are separate enums. HVT_DLC_STOP (2) is a target value, so
		/// stopping is sent with any action value.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_DoDetectorLensCtrl(int handle, HVTNetInterface.HVT_DETECTOR_LENS_CTRL_EN ctrl, HVTNetInterface.HVT_DETECTOR_LENS_CTRL_ACTION_EN action);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_DoDetectorLensPreset(int handle, HVTNetInterface.HVT_DETECTOR_LENS_PRESET_ACTION_EN action, int no);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetDetectorStatInfo(int handle, ref HVTNetInterface.HVT_DETECTOR_STAT_INFO_S stat);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_DoFocus(int handle, HVTNetInterface.HVT_FOCUS_DIR_EN dir);

		/// <summary>
		/// The value sent is the enum index, not the magnification: HVT_ZS_4X goes as 2 and
		/// HVT_ZS_8X as 3.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_DoZoom(int handle, HVTNetInterface.HVT_ZOOM_SIZE_EN size);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_DoFCC(int handle);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_PTZOperate(int handle, HVTNetInterface.HVT_PTZ_ACTION_EN action, int para);

		/// <summary>
		/// HVT_SYS_CONF_S embeds two int[2] arrays, so a struct built from default(...) must have
		/// both allocated with length 2 before this call. A struct filled by HVT_GetSysConf already
		/// has them.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetSysConf(int handle, ref HVTNetInterface.HVT_SYS_CONF_S sys);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetSysConf(int handle, ref HVTNetInterface.HVT_SYS_CONF_S sys);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetNetworkConf(int handle, ref HVTNetInterface.HVT_NETWORK_CONF_S net);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetNetworkConf(int handle, ref HVTNetInterface.HVT_NETWORK_CONF_S net);

		/// <summary>
		/// The Set form sends plain ANSI strings. The matching Get form returns the flag through
		/// ref int and the strings into caller-sized StringBuilder buffers.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetPPPoEConf(int handle, int enable, [MarshalAs(UnmanagedType.LPStr)] string user_name, [MarshalAs(UnmanagedType.LPStr)] string passwd);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetPPPoEConf(int handle, ref int enable, [MarshalAs(UnmanagedType.LPStr)] StringBuilder user_name, [MarshalAs(UnmanagedType.LPStr)] StringBuilder passwd);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetFTPConf(int handle, int enable, [MarshalAs(UnmanagedType.LPStr)] string server_ip, int port, [MarshalAs(UnmanagedType.LPStr)] string user_name, [MarshalAs(UnmanagedType.LPStr)] string passwd);

		/// <summary>
		/// Five outputs come back: two through ref ints and three into StringBuilder buffers. Each
		/// buffer needs its own Capacity set before the call.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetFTPConf(int handle, ref int enable, [MarshalAs(UnmanagedType.LPStr)] StringBuilder server_ip, ref int port, [MarshalAs(UnmanagedType.LPStr)] StringBuilder user_name, [MarshalAs(UnmanagedType.LPStr)] StringBuilder passwd);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetNTPConf(int handle, int enable, [MarshalAs(UnmanagedType.LPStr)] string server_ip, [MarshalAs(UnmanagedType.LPStr)] string time_zone, int update_inter);

		/// <summary>
		/// Same pattern as the FTP getter: ints through refs, strings into pre-sized
		/// StringBuilders.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetNTPConf(int handle, ref int enable, [MarshalAs(UnmanagedType.LPStr)] StringBuilder server_ip, [MarshalAs(UnmanagedType.LPStr)] StringBuilder time_zone, ref int update_inter);

		/// <summary>
		/// enable travels as its own argument, not inside HVT_DDNS_S. The struct's four strings are
		/// inline 32-character ANSI buffers, so longer values are cut off when marshaled.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetDDNSConf(int handle, int enable, ref HVTNetInterface.HVT_DDNS_S ddns);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetDDNSConf(int handle, ref int enable, ref HVTNetInterface.HVT_DDNS_S ddns);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetSMTPConf(int handle, int enable, ref HVTNetInterface.HVT_SMTP_S smtp);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetSMTPConf(int handle, ref int enable, ref HVTNetInterface.HVT_SMTP_S smtp);

		/// <summary>
		/// The four channel blocks of HVT_AUTO_REC_CONF_S are nested structs, not arrays, so no
		/// array allocation is needed before passing it.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetAutoRecConf(int handle, ref HVTNetInterface.HVT_AUTO_REC_CONF_S conf);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetAutoRecConf(int handle, ref HVTNetInterface.HVT_AUTO_REC_CONF_S conf);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetEncConf(int handle, ref HVTNetInterface.HVT_ENC_CONF_S conf);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetEncConf(int handle, ref HVTNetInterface.HVT_ENC_CONF_S conf);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetSnapConf(int handle, ref HVTNetInterface.HVT_SNAP_CONF_S conf);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetSnapConf(int handle, ref HVTNetInterface.HVT_SNAP_CONF_S conf);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetAutoSnapConf(int handle, ref HVTNetInterface.HVT_AUTO_SNAP_CONF_S conf);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetAutoSnapConf(int handle, ref HVTNetInterface.HVT_AUTO_SNAP_CONF_S conf);

		/// <summary>
		/// index picks the line slot. Unlike spots, lines and areas, no capacity constant for guard
		/// lines is declared here.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetGuardLine(int handle, int index, ref HVTNetInterface.HVT_GUARD_LINE_S line);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetGuardLine(int handle, int index, ref HVTNetInterface.HVT_GUARD_LINE_S line);

		/// <summary>
		/// HVT_RESTRICTED_ZONE_S.points must be allocated with exactly 10 entries, matching
		/// HVT_MAX_RZ_POINT, before the struct is passed.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetRestrictedZone(int handle, int index, ref HVTNetInterface.HVT_RESTRICTED_ZONE_S rz);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetRestrictedZone(int handle, int index, ref HVTNetInterface.HVT_RESTRICTED_ZONE_S rz);

		/// <summary>
		/// Spot, line and area each have Set, Get and Clear by index. HVT_GetTempObjects and
		/// HVT_SetTempObjects move all of them in one struct.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetTempSpot(int handle, int index, ref HVTNetInterface.HVT_TEMP_SPOT_S spot);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetTempSpot(int handle, int index, ref HVTNetInterface.HVT_TEMP_SPOT_S spot);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_ClearTempSpot(int handle, int index);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetTempLine(int handle, int index, ref HVTNetInterface.HVT_TEMP_LINE_S line);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetTempLine(int handle, int index, ref HVTNetInterface.HVT_TEMP_LINE_S line);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_ClearTempLine(int handle, int index);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetTempArea(int handle, int index, ref HVTNetInterface.HVT_TEMP_AREA_S area);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetTempArea(int handle, int index, ref HVTNetInterface.HVT_TEMP_AREA_S area);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_ClearTempArea(int handle, int index);

		/// <summary>
		/// HVT_TEMP_OBJECTS_S nests arrays inside arrays. Each of its four HVT_TEMP_AREA_S entries
		/// needs its own 10-element points array, or marshaling the outer struct fails.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetTempObjects(int handle, ref HVTNetInterface.HVT_TEMP_OBJECTS_S objects);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetTempObjects(int handle, ref HVTNetInterface.HVT_TEMP_OBJECTS_S objects);

		/// <summary>
		/// rule_no selects which rule is written or read. HVT_ALERT_RULE_S needs its source array
		/// of 8 and phase array of 2 allocated first.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetAlertRule(int handle, int rule_no, ref HVTNetInterface.HVT_ALERT_RULE_S rule);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetAlertRule(int handle, int rule_no, ref HVTNetInterface.HVT_ALERT_RULE_S rule);

		/// <summary>
		/// Thirteen ints move in one struct, so a change to one value is made by reading, editing
		/// and writing the whole set back.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetCorrectConf(int handle, ref HVTNetInterface.HVT_CORRECT_CONF_S correct);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetCorrectConf(int handle, ref HVTNetInterface.HVT_CORRECT_CONF_S correct);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetTempConf(int handle, ref HVTNetInterface.HVT_TEMP_CONF_S conf);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetTempConf(int handle, ref HVTNetInterface.HVT_TEMP_CONF_S conf);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetIRImageOSD(int handle, ref HVTNetInterface.HVT_IRIMAGE_OSD_S osd);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetIRImageOSD(int handle, ref HVTNetInterface.HVT_IRIMAGE_OSD_S osd);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetPTZConf(int handle, ref HVTNetInterface.HVT_PTZ_CONF_S ptz);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetPTZConf(int handle, ref HVTNetInterface.HVT_PTZ_CONF_S ptz);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetMotionConf(int handle, ref HVTNetInterface.HVT_MOTION_CONF_S conf);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetMotionConf(int handle, ref HVTNetInterface.HVT_MOTION_CONF_S conf);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetGrayAlarmConf(int handle, ref HVTNetInterface.HVT_GRAY_ALARM_CONF_S grayAlarmConf);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetGrayAlarmConf(int handle, ref HVTNetInterface.HVT_GRAY_ALARM_CONF_S grayAlarmConf);

		/// <summary>
		/// QueryLog takes the filter struct. GetLog then takes an index and copies one entry into a
		/// caller-sized StringBuilder.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_QueryLog(int handle, ref HVTNetInterface.HVT_QUERY_LOG_S query);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetLog(int handle, int index, [MarshalAs(UnmanagedType.LPStr)] StringBuilder log);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetRecStatus(int handle, int source);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetNetStatus(int handle, ref HVTNetInterface.HVT_NET_STATUS_S net);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetTransConf(int handle, ref HVTNetInterface.HVT_STREAM_TRANS_CONF_S conf);

		/// <summary>
		/// This call and the next three take a handle parameter named for streams. All handles are
		/// plain int, so the compiler cannot stop a device handle from being passed where a stream
		/// handle is expected.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_StreamConnect(int handle, HVT_VIDEO_SOURCE_EN source, int audio);

		[DllImport(HVTNetDllName)]
		[HandleProcessCorruptedStateExceptions]
		public static extern int HVT_StreamDisconnect(int stream_handle);

		/// <summary>
		/// frameInfo comes back with dat as an IntPtr, so the frame bytes are never copied into
		/// managed memory. Reading them takes Marshal.Copy or unsafe code. opt is HVT_CT_NOBLOCK
		/// (0) or HVT_CT_BLOCK (1).
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetStreamFrame(int stream_handle, HVTNetInterface.HVT_CATCH_TYPE_EN opt, ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo);

		/// <summary>
		/// Takes the frame struct by ref, so the same variable filled by HVT_GetStreamFrame can be
		/// passed back unchanged, including its dat pointer.
		/// </summary>
		[DllImport(HVTNetDllName)]
		[HandleProcessCorruptedStateExceptions]
		public static extern int HVT_FreeStreamFrame(int stream_handle, ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetSingleFrame(int handle, HVT_VIDEO_SOURCE_EN source, ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo);

		/// <summary>
		/// The matching release for single frames takes only the struct and no handle.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_FreeSingleFrame(ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetStreamBufferInfo(int stream_handle, [MarshalAs(UnmanagedType.LPStr)] StringBuilder info);

		/// <summary>
		/// Takes no handle. Its inputs are the frame struct and the point, and it returns the
		/// temperature as float and the gray level as uint.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetPointTemperature(ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo, ref HVTNetInterface.HVT_POINT_S p, ref float temp, ref uint gray);

		/// <summary>
		/// Returns an int that the file-stream calls below take as their handle parameter. The
		/// write variant has its own open call and the same close call.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_OpenStreamFile([MarshalAs(UnmanagedType.LPStr)] string filename);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_OpenWriteStreamFile([MarshalAs(UnmanagedType.LPStr)] string filename);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_WriteFileStreamFrame(int handle, ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo);

		/// <summary>
		/// The measure-object struct is large (1344 bytes marshaled) and holds nested arrays.
		/// objects must have 20 entries and reserv 10.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_ReadMeasureObjectsFromFile(int handle, ref HVTNetInterface.HVT_MEASURE_OBJECTS_S objects);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_WriteMeasureObjectsToFile(int handle, ref HVTNetInterface.HVT_MEASURE_OBJECTS_S objects);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetFileStreamFrame(int handle, ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_FreeFileStreamFrame(ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo);

		/// <summary>
		/// rgb24 is a blittable byte array, so it is pinned and passed as a bare pointer that the
		/// native side writes into directly, with no length attached. RGB24 uses three bytes per
		/// pixel, so a 384 × 288 frame needs 331,776 bytes.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_FrameToRGB24(byte[] rgb24, ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo, int colorbar_id);

		/// <summary>
		/// Same buffer rules as HVT_FrameToRGB24. Only the conversion entry point differs.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_FrameToRGB24ByHist(byte[] rgb24, ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo, int colorbar_id);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_CloseFileStream(int handle);

		/// <summary>
		/// The four extreme-gray calls share HVT_EXTREME_GRAY_S as output. They differ in what else
		/// they receive: nothing, a rectangle, or two points for the line and ellipse forms.
		/// </summary>
		[DllImport(HVTNetDllName, CharSet = CharSet.Ansi)]
		public static extern int HVT_GetExtremeGray(ref HVTNetInterface.HVT_EXTREME_GRAY_S ex, ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo);

		[DllImport(HVTNetDllName, CharSet = CharSet.Ansi)]
		public static extern int HVT_GetRectExtremeGray(ref HVTNetInterface.HVT_EXTREME_GRAY_S ex, ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo, ref HVTNetInterface.HVT_RECT_S rect);

		[DllImport(HVTNetDllName, CharSet = CharSet.Ansi)]
		public static extern int HVT_GetLineExtremeGray(ref HVTNetInterface.HVT_EXTREME_GRAY_S ex, ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo, ref HVTNetInterface.HVT_POINT_S point1, ref HVTNetInterface.HVT_POINT_S point2);

		[DllImport(HVTNetDllName, CharSet = CharSet.Ansi)]
		public static extern int HVT_GetEllipseExtremeGray(ref HVTNetInterface.HVT_EXTREME_GRAY_S ex, ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo, ref HVTNetInterface.HVT_POINT_S point1, ref HVTNetInterface.HVT_POINT_S point2);

		/// <summary>
		/// A bool return is marshaled from a 4-byte Win32 BOOL, so any nonzero native result reads
		/// as true. The three values come back through ref ints.
		/// </summary>
		[DllImport(HVTNetDllName, CharSet = CharSet.Ansi)]
		public static extern bool HVT_GetTempParameter(ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo, ref int offset, ref int ambient, ref int emiss);

		[DllImport(HVTNetDllName, CharSet = CharSet.Ansi)]
		public static extern bool HVT_SetTempParameter(ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo, int offset, int ambient, int emiss);

		/// <summary>
		/// Returns an int that the talk calls below take as talk_handle.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_StartTalk(int handle);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_ReceiveTalkFrame(int talk_handle, HVTNetInterface.HVT_CATCH_TYPE_EN opt, ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_FreeTalkFrame(int talk_handle, ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo);

		/// <summary>
		/// header goes by ref as a separate struct, and the payload as a raw IntPtr. The caller
		/// must supply memory that stays valid for the whole call, for example from
		/// Marshal.AllocHGlobal or a fixed block.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_SendTalkFrame(int talk_handle, ref HVTNetInterface.HVT_FRAME_HEADER_S header, IntPtr frame);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_StopTalk(int talk_handle);

		/// <summary>
		/// Returns an int that HVT_ClientStopRecord takes as rec_handle.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_ClientStartRecord(int handle, [MarshalAs(UnmanagedType.LPStr)] string file_name, HVT_VIDEO_SOURCE_EN type);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_ClientStopRecord(int rec_handle);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_ClientSnap(int handle, [MarshalAs(UnmanagedType.LPStr)] string file_name, HVT_VIDEO_SOURCE_EN type);

		/// <summary>
		/// storage must hold exactly 4 entries (HVT_MAX_STORAGE_NUM), each 80 bytes marshaled, so
		/// the container is 324 bytes.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_QueryStorage(int handle, ref HVTNetInterface.HVT_STORAGE_CONTAINER_S container);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_FormatStorage(int handle, [MarshalAs(UnmanagedType.LPStr)] string name);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_SetStorage(int handle, [MarshalAs(UnmanagedType.LPStr)] string name);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_DelStorage(int handle, [MarshalAs(UnmanagedType.LPStr)] string name);

		/// <summary>
		/// The container marshals to 1028 bytes: total (4) plus 32 users of 32 bytes each, which is
		/// four ints and a 16-character ip.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetOnlineUser(int handle, ref HVTNetInterface.HVT_ONLINE_USER_CONTAINER_S users);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_KillOnlineUser(int handle, int index);

		/// <summary>
		/// QueryFile takes the type and date range. GetQueryFile then fetches one result per index
		/// into HVT_FILE_DATA_INFO_S.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_QueryFile(int handle, ref HVTNetInterface.HVT_QUERY_FILE_S query);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetQueryFile(int handle, int index, ref HVTNetInterface.HVT_FILE_DATA_INFO_S file);

		/// <summary>
		/// Returns an int that the player calls below take as player_handle.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_OpenPlayerFile(int handle, [MarshalAs(UnmanagedType.LPStr)] string file_name);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetPlayerFrame(int player_handle, HVTNetInterface.HVT_CATCH_TYPE_EN opt, ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_FreePlayerFrame(int player_handle, ref HVTNetInterface.HVT_FRAME_INFO_S frameInfo);

		/// <summary>
		/// secs is an int, so positions beyond int.MaxValue seconds cannot be expressed.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_SeekPlayer(int player_handle, int secs);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_StopPlayer(int player_handle);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetPlayerCachedSec(int player_handle);

		/// <summary>
		/// Takes a file name and no handle, filling total_secs and length.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetFileInfo([MarshalAs(UnmanagedType.LPStr)] string file_name, ref HVTNetInterface.HVT_FILE_INFO_S info);

		/// <summary>
		/// Returns an int that the register, catch and stop calls below take as alert_handle.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_StartCatchAlertInfo(int handle);

		/// <summary>
		/// The marshaler turns the delegate into a native function pointer that is valid only while
		/// the delegate object is alive, and this call does not keep it alive. The delegate must be
		/// held in a field for as long as native code may call it, or the collector can reclaim it.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_RegisterCatchMotionInfo(int alert_handle, HVTNetInterface.MOTION_CALLBACK cb);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_RegisterCatchHighestTempInfo(int alert_handle, HVTNetInterface.HIGHEST_TEMP_CALLBACK cb);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_RegisterCatchAlarmTargetsInfo(int alert_handle, HVTNetInterface.HVT_ALARM_TARGETS_CALLBACK cb);

		/// <summary>
		/// This fills one HVT_ALARM_INFO_S, whose type selects how its 30-byte data payload is laid
		/// out. opt is blocking or non-blocking, as for frames.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern int HVT_CatchAlertInfo(int alert_handle, HVTNetInterface.HVT_CATCH_TYPE_EN opt, ref HVTNetInterface.HVT_ALARM_INFO_S alarmInfo);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_StopCatchAlertInfo(int alert_handle);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_UpgradeFile(int handle, [MarshalAs(UnmanagedType.LPStr)] string fileName);

		[DllImport(HVTNetDllName)]
		public static extern int HVT_GetUpgradeProcess(int handle);

		/// <summary>
		/// No handle. The version string is copied into the StringBuilder, whose Capacity must be
		/// set first.
		/// </summary>
		[DllImport(HVTNetDllName, CharSet = CharSet.Ansi)]
		public static extern int HVT_GetSDKVersion([MarshalAs(UnmanagedType.LPStr)] StringBuilder version);

		[DllImport(HVTNetDllName, CharSet = CharSet.Ansi)]
		public static extern int HVT_GetHWVersion(int handle, [MarshalAs(UnmanagedType.LPStr)] StringBuilder version);

		/// <summary>
		/// These camera queries take a handle named for the player, a timeout as int and return a
		/// Win32 BOOL read as bool.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern bool HVT_GetTempStatFromCamera(int player_handle, ref HVTNetInterface.HVT_TEMP_STAT_S tempStat, int timeout);

		/// <summary>
		/// gray is a ref int here, whereas HVT_GetPointTemperature returns gray through a ref uint.
		/// </summary>
		[DllImport(HVTNetDllName)]
		public static extern bool HVT_GetPointTempFromCamera(int player_handle, ref HVTNetInterface.HVT_POINT_S p, ref float temp, ref int gray, int timeout);

		[DllImport(HVTNetDllName)]
		public static extern bool HVT_GetCameraResolution(int player_handle, ref int w, ref int h, int timeout);

		/// <summary>
		/// The delegates below use StdCall with Ansi strings. When native code calls through the
		/// pointer, the struct argument is copied into a managed struct for the handler, and the
		/// handler's int result goes back to the native caller.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
		public delegate int ALARM_CALLBACK(ref HVTNetInterface.HVT_ALARM_IN_INFO_S alarmInfo);

		[UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
		public delegate int HIGHEST_TEMP_CALLBACK(ref HVTNetInterface.HVT_HIGHEST_TEMP_INFO_S grayAlarmInfo);

		/// <summary>
		/// An int type followed by 30 inline bytes, padded to 36 bytes marshaled. data must be a
		/// 30-element array whenever the struct is passed by ref.
		/// </summary>
		public struct HVT_ALARM_INFO_S
		{
			public HVTNetInterface.HVT_ALERT_RULE_TYPE_EN type;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
			public byte[] data;
		}

		/// <summary>
		/// Two ints, 8 bytes.
		/// </summary>
		public struct HVT_ALARM_IN_INFO_S
		{
			public int port;

			public int state;
		}

		/// <summary>
		/// Three ints, 12 bytes, embedded as rec in HVT_ALERT_RULE_S.
		/// </summary>
		public struct HVT_ALARM_LINK_REC_S
		{
			public int enable;

			public int type;

			public int rec_time;
		}

		/// <summary>
		/// Four ints, 16 bytes, embedded as snap in HVT_ALERT_RULE_S.
		/// </summary>
		public struct HVT_ALARM_LINK_SNAP_S
		{
			public int enable;

			public int type;

			public int frames;

			public int email;
		}

		/// <summary>
		/// Two ints, 8 bytes. HVT_ALERT_RULE_S holds eight of these.
		/// </summary>
		public struct HVT_ALARM_SOURCE_S
		{
			public int type;

			public int index;
		}

		[UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
		public delegate int HVT_ALARM_TARGETS_CALLBACK(ref HVTNetInterface.HVT_ALARM_TARGET_INFOS_S alarmTargets);

		/// <summary>
		/// Six ints, 24 bytes per entry.
		/// </summary>
		public struct HVT_ALARM_TARGET_INFO
		{
			public int l;

			public int t;

			public int r;

			public int b;

			public int diff;

			public int invalid;
		}

		/// <summary>
		/// infos has 5 slots, matching HVT_MAX_ALARM_TARGET, so the struct marshals to 4 + 5 × 24 =
		/// 124 bytes.
		/// </summary>
		public struct HVT_ALARM_TARGET_INFOS_S
		{
			public int num;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
			public HVTNetInterface.HVT_ALARM_TARGET_INFO[] infos;
		}

		/// <summary>
		/// Values are 0 and 1.
		/// </summary>
		public enum HVT_ALARM_TERM_TYPE_EN
		{
			HVT_ATT_OPEN,
			HVT_ATT_CLOSE
		}

		/// <summary>
		/// Marshaled size is 148 bytes: source 8 × 8, snap 16, rec 12, four ints 16, and phase 2 ×
		/// 20. Both arrays must be allocated at those lengths before a Set call.
		/// </summary>
		public struct HVT_ALERT_RULE_S
		{
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public HVTNetInterface.HVT_ALARM_SOURCE_S[] source;

			public HVTNetInterface.HVT_ALARM_LINK_SNAP_S snap;

			public HVTNetInterface.HVT_ALARM_LINK_REC_S rec;

			public int enable;

			public int alarm_out;

			public int alarm_port;

			public int alarm_time;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public HVTNetInterface.HVT_TIME_PHASE_S[] phase;
		}

		/// <summary>
		/// Values run from HVT_ART_NULL (0) to HVT_ART_ALL (7). HVT_ART_ALARMTARGET is 6.
		/// </summary>
		public enum HVT_ALERT_RULE_TYPE_EN
		{
			HVT_ART_NULL,
			HVT_ART_PORT,
			HVT_ART_ANALYSIS,
			HVT_ART_MOTION,
			HVT_ART_MEASURETEMP,
			HVT_ART_HIGHESTTEMP,
			HVT_ART_ALARMTARGET,
			HVT_ART_ALL
		}

		public struct HVT_ANALYS_INFO_S
		{
			public int no;

			public int count;
		}

		/// <summary>
		/// enable plus an HVT_TIME_S, 12 bytes, embedded in HVT_SYS_CONF_S.
		/// </summary>
		public struct HVT_AUTO_REBOOT_S
		{
			public int enable;

			public HVTNetInterface.HVT_TIME_S t;
		}

		/// <summary>
		/// Three ints and two 20-byte phases make 52 bytes, so HVT_AUTO_REC_CONF_S with four of
		/// them is 208 bytes.
		/// </summary>
		public struct HVT_AUTO_REC_CH_CONF_S
		{
			public int length;

			public int audio;

			public int timer_rec;

			public HVTNetInterface.HVT_TIME_PHASE_S phase1;

			public HVTNetInterface.HVT_TIME_PHASE_S phase2;
		}

		public struct HVT_AUTO_REC_CONF_S
		{
			public HVTNetInterface.HVT_AUTO_REC_CH_CONF_S ir_image;

			public HVTNetInterface.HVT_AUTO_REC_CH_CONF_S ir_temp;

			public HVTNetInterface.HVT_AUTO_REC_CH_CONF_S visable;

			public HVTNetInterface.HVT_AUTO_REC_CH_CONF_S multi_rec;
		}

		/// <summary>
		/// Five ints and two phases make 60 bytes, so HVT_AUTO_SNAP_CONF_S with three of them is
		/// 180 bytes.
		/// </summary>
		public struct HVT_AUTO_SNAP_CH_CONF_S
		{
			public int inter;

			public int timer_rec;

			public int local;

			public int email;

			public int ftp_send;

			public HVTNetInterface.HVT_TIME_PHASE_S phase1;

			public HVTNetInterface.HVT_TIME_PHASE_S phase2;
		}

		public struct HVT_AUTO_SNAP_CONF_S
		{
			public HVTNetInterface.HVT_AUTO_SNAP_CH_CONF_S ir_image;

			public HVTNetInterface.HVT_AUTO_SNAP_CH_CONF_S ir_temp;

			public HVTNetInterface.HVT_AUTO_SNAP_CH_CONF_S visable;
		}

		/// <summary>
		/// HVT_CT_NOBLOCK is 0 and HVT_CT_BLOCK is 1, passed as opt to the frame and alert
		/// fetchers.
		/// </summary>
		public enum HVT_CATCH_TYPE_EN
		{
			HVT_CT_NOBLOCK,
			HVT_CT_BLOCK
		}

		/// <summary>
		/// Thirteen ints, 52 bytes, with no arrays or strings, so default(...) can be passed as is.
		/// </summary>
		public struct HVT_CORRECT_CONF_S
		{
			public int humidity;

			public int factor;

			public int temp;

			public int distance;

			public int ambient;

			public int rainfall;

			public int snowfall;

			public int visibility;

			public int emiss;

			public int RAP;

			public int RFP;

			public int para1;

			public int para2;
		}

		/// <summary>
		/// Six consecutive ints, 24 bytes. Nested as from/to in the query structs and as start in
		/// HVT_FILE_DATA_INFO_S.
		/// </summary>
		public struct HVT_DATE_TIME_S
		{
			public int year;

			public int month;

			public int day;

			public int hour;

			public int min;

			public int sec;
		}

		/// <summary>
		/// An int, four 32-character ANSI buffers and an int make 136 bytes.
		/// </summary>
		public struct HVT_DDNS_S
		{
			public int service;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string user;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string passwd;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string domain_name;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string server;

			public int port;
		}

		/// <summary>
		/// The ordinals line up one-to-one with the 27 int fields of HVT_DETECTOR_CONF_S in
		/// declaration order. Reordering either type breaks that pairing.
		/// </summary>
		public enum HVT_DETECTOR_CONF_EN
		{
			HVT_DC_VIDEO_FORMAT,
			HVT_DK_OSD_STATE,
			HVT_DK_OSD_APHA,
			HVT_DK_COLORBAR,
			HVT_DK_POLARITY,
			HVT_DK_BOTTOM_COLOR,
			HVT_DK_TOP_COLOR,
			HVT_DK_THRESHOLD,
			HVT_DK_OFFSET,
			HVT_DK_GRAY_FLOOR,
			HVT_DK_GRAY_CEILING,
			HVT_DK_AUTO_ADJUST_FLOOR,
			HVT_DK_AUTO_ADJUST_CEILING,
			HVT_DK_ADJUST_COLOR,
			HVT_DK_ENHANCEMENT,
			HVT_DK_ENHANCETHREHOLD,
			HVT_DK_DETAIL_COEFFICIENT,
			HVT_DK_CONTRAST,
			HVT_DK_IMAGE_FLIP,
			HVT_DK_OSD_FLIP,
			HVT_DK_FIR_FILTER,
			HVT_DK_MOTION_THRESHOLD,
			HVT_DK_EXPLORE_X1,
			HVT_DK_EXPLORE_Y1,
			HVT_DK_EXPLORE_X2,
			HVT_DK_EXPLORE_Y2,
			HVT_DK_LEARN_TIME
		}

		/// <summary>
		/// Twenty-seven ints, 108 bytes, each at offset ordinal × 4 of the matching
		/// HVT_DETECTOR_CONF_EN value.
		/// </summary>
		public struct HVT_DETECTOR_CONF_S
		{
			public int video_fmt;

			public int osd_state;

			public int osd_alpha;

			public int colorbar_id;

			public int colorbar_polarity;

			public int colorbar_bottom_color;

			public int colorbar_top_color;

			public int colorbar_threshold;

			public int colorbar_offset;

			public int gray_floor;

			public int gray_ceiling;

			public int auto_adjust_floor;

			public int auto_adjust_ceiling;

			public int auto_adjust_color;

			public int enhancement;

			public int enhancementthreshold;

			public int detail_coefficient;

			public int contrast;

			public int image_flip;

			public int osd_flip;

			public int fir_filter;

			public int motion_threshold;

			public int explore_x1;

			public int explore_y1;

			public int explore_x2;

			public int explore_y2;

			public int learn_time;
		}

		/// <summary>
		/// Values run 0 through 7 in declaration order.
		/// </summary>
		public enum HVT_DETECTOR_KEY_EN
		{
			HVT_DK_UP,
			HVT_DK_DOWN,
			HVT_DK_RIGHT,
			HVT_DK_LEFT,
			HVT_DK_A,
			HVT_DK_F,
			HVT_DK_S,
			HVT_DK_C
		}

		public enum HVT_DETECTOR_KEY_STATE_EN
		{
			HVT_DKS_PRESS,
			HVT_DKS_RELEASE
		}

		/// <summary>
		/// Values: HVT_DLCA_INCREASE is 0, HVT_DLCA_DECREASE is 1 and HVT_DLCA_AUTO is 2.
		/// </summary>
		public enum HVT_DETECTOR_LENS_CTRL_ACTION_EN
		{
			HVT_DLCA_INCREASE,
			HVT_DLCA_DECREASE,
			HVT_DLCA_AUTO
		}

		public enum HVT_DETECTOR_LENS_CTRL_EN
		{
			HVT_DLC_ZOOM,
			HVT_DLC_FOCUS,
			HVT_DLC_STOP
		}

		/// <summary>
		/// Values: HVT_DLPA_SET is 0, HVT_DLPA_CALL is 1 and HVT_DLPA_ZERO is 2.
		/// </summary>
		public enum HVT_DETECTOR_LENS_PRESET_ACTION_EN
		{
			HVT_DLPA_SET,
			HVT_DLPA_CALL,
			HVT_DLPA_ZERO
		}

		/// <summary>
		/// Seven ints plus reserve[2] make 36 bytes. reserve must have length 2 before the struct
		/// is passed by ref.
		/// </summary>
		public struct HVT_DETECTOR_STAT_INFO_S
		{
			public int min_gray;

			public int average_gray;

			public int max_gray;

			public int pseudo_color_floor;

			public int pseudo_color_ceiling;

			public int image_resolution;

			public int histogram_value;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public int[] reserve;
		}

		/// <summary>
		/// Three ints, 12 bytes, copied both ways by HVT_DoDetectorZoom.
		/// </summary>
		public struct HVT_DETECTOR_ZOOM_S
		{
			public int factor;

			public int x;

			public int y;
		}

		/// <summary>
		/// Seven ints, 28 bytes, so HVT_ENC_CONF_S with four channels and irtemp_fps is 116 bytes.
		/// </summary>
		public struct HVT_ENC_CH_CONF_S
		{
			public int bitrate;

			public int type;

			public int qty;

			public int gop;

			public int fps;

			public int width;

			public int height;
		}

		public struct HVT_ENC_CONF_S
		{
			public HVTNetInterface.HVT_ENC_CH_CONF_S irimage_major_enc;

			public HVTNetInterface.HVT_ENC_CH_CONF_S irimage_minor_enc;

			public HVTNetInterface.HVT_ENC_CH_CONF_S visable_major_enc;

			public HVTNetInterface.HVT_ENC_CH_CONF_S visable_minor_enc;

			public int irtemp_fps;
		}

		/// <summary>
		/// Four shorts (8 bytes), three uints (12) and three floats (12) make 32 bytes.
		/// HVT_TEMP_STAT_S has the same shape but holds its temperatures as int.
		/// </summary>
		public struct HVT_EXTREME_GRAY_S
		{
			public short min_x;

			public short min_y;

			public short max_x;

			public short max_y;

			public uint min_gray;

			public uint max_gray;

			public uint avg_gray;

			public float min_temp;

			public float max_temp;

			public float avg_temp;
		}

		/// <summary>
		/// type, length and secs (12 bytes), start (24) and a 64-character file name make 100
		/// bytes.
		/// </summary>
		public struct HVT_FILE_DATA_INFO_S
		{
			public HVTNetInterface.HVT_FILE_TYPE_EN type;

			public int length;

			public int secs;

			public HVTNetInterface.HVT_DATE_TIME_S start;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
			public string file;
		}

		public struct HVT_FILE_INFO_S
		{
			public int total_secs;

			public int length;
		}

		/// <summary>
		/// Values are 0 to 2, shared by HVT_QUERY_FILE_S and HVT_FILE_DATA_INFO_S.
		/// </summary>
		public enum HVT_FILE_TYPE_EN
		{
			HVT_FT_JPEG,
			HVT_FT_H264,
			HVT_FT_IRIMAGE
		}

		/// <summary>
		/// HVT_FD_AUTO is 0, HVT_FD_NEAR is 1 and HVT_FD_FAR is 2.
		/// </summary>
		public enum HVT_FOCUS_DIR_EN
		{
			HVT_FD_AUTO,
			HVT_FD_NEAR,
			HVT_FD_FAR
		}

		/// <summary>
		/// Four ints, 16 bytes, embedded as font in HVT_SYS_CONF_S.
		/// </summary>
		public struct HVT_FONT_S
		{
			public int size;

			public int color;

			public int back_color;

			public int alpha;
		}

		/// <summary>
		/// The same nine ints as the head of HVT_FRAME_INFO_S but without the dat pointer, 36
		/// bytes. HVT_SendTalkFrame takes this header and the payload pointer as separate
		/// arguments.
		/// </summary>
		public struct HVT_FRAME_HEADER_S
		{
			public int magic;

			public int type;

			public int length;

			public int width;

			public int height;

			public int fps;

			public int ch;

			public int seconds;

			public int ticks;
		}

		/// <summary>
		/// Nine 4-byte fields, with type as an int enum, precede dat. On 64-bit processes dat is
		/// aligned to offset 40 and the struct is 48 bytes; on 32-bit processes dat sits at 36 and
		/// the struct is 40.
		/// </summary>
		public struct HVT_FRAME_INFO_S
		{
			public int magic;

			public HVTNetInterface.HVT_FRAME_TYPE_EN type;

			public int length;

			public int width;

			public int height;

			public int fps;

			public int ch;

			public int seconds;

			public int ticks;

			public IntPtr dat;
		}

		/// <summary>
		/// After an explicit value the next member counts on from it, so HVT_FR_P_H265 is 17,
		/// HVT_FR_RAW16 161 and HVT_FR_TEMP_STATUS 65. The last six names alias 0, 1, 2, 16, 17 and
		/// 18, so a switch cannot list an alias and its target as separate cases.
		/// </summary>
		public enum HVT_FRAME_TYPE_EN
		{
			HVT_FR_I_FRAME,
			HVT_FR_P_FRAME,
			HVT_FR_B_FRAME,
			HVT_FR_A_ADPCM,
			HVT_FR_A_G711,
			HVT_FR_A_PCM,
			HVT_FR_A_AAC = 9,
			HVT_FR_I_H265 = 16,
			HVT_FR_P_H265,
			HVT_FR_B_H265,
			HVT_FR_JPEG = 129,
			HVT_FR_YUV = 160,
			HVT_FR_RAW16,
			HVT_FR_TEMP,
			HVT_FR_TEMP_INFO = 64,
			HVT_FR_TEMP_STATUS,
			HVT_FR_IMAGE_CTRL,
			HVT_FR_TEMP_OBJECT,
			HVT_FR_NULL = 255,
			HVT_FR_H264_TSO = HVT_FR_I_FRAME,
			HVT_FR_H264_VSO = HVT_FR_P_FRAME,
			HVT_FR_H264_DAT = HVT_FR_B_FRAME,
			HVT_FR_H265_TSO = HVT_FR_I_H265,
			HVT_FR_H265_VSO = HVT_FR_P_H265,
			HVT_FR_H265_DAT = HVT_FR_B_H265
		}

		/// <summary>
		/// Seven ints (28 bytes) and a 64-character name make 92 bytes, so HVT_GRAY_ALARM_CONF_S
		/// with four entries is 368 bytes.
		/// </summary>
		public struct HVT_GRAY_ALARM_CH_CONF_S
		{
			public int enable;

			public int x;

			public int y;

			public int w;

			public int h;

			public int threshold;

			public int target_size;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
			public string name;
		}

		public struct HVT_GRAY_ALARM_CONF_S
		{
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public HVTNetInterface.HVT_GRAY_ALARM_CH_CONF_S[] ch_conf;
		}

		/// <summary>
		/// enable, two 8-byte points and direct make 24 bytes.
		/// </summary>
		public struct HVT_GUARD_LINE_S
		{
			public int enable;

			public HVTNetInterface.HVT_POINT_S start;

			public HVTNetInterface.HVT_POINT_S end;

			public int direct;
		}

		/// <summary>
		/// Six ints, 24 bytes, delivered to HIGHEST_TEMP_CALLBACK.
		/// </summary>
		public struct HVT_HIGHEST_TEMP_INFO_S
		{
			public int cameraHandle;

			public int state;

			public int highest_gray;

			public int average_gray;

			public int x;

			public int y;
		}

		public struct HVT_IMAGE_PARA_S
		{
			public int brightness;

			public int contrast;

			public int saturation;

			public int focus_speed;
		}

		/// <summary>
		/// HVT_IT_RDAT aliases HVT_IT_IRDATA (1), so only three distinct values exist.
		/// </summary>
		public enum HVT_INPUT_TYPE_EN
		{
			HVT_IT_IRIMAG,
			HVT_IT_IRDATA,
			HVT_IT_VISABLE,
			HVT_IT_RDAT = HVT_IT_IRDATA
		}

		public struct HVT_IRIMAGE_OSD_S
		{
			public int pallete;

			public int temp;

			public int obj;

			public int area_cursor;

			public int trans_menu;
		}

		/// <summary>
		/// Four ints, 16 bytes, so HVT_SNAP_CONF_S with two channels is 32 bytes.
		/// </summary>
		public struct HVT_JPEG_CH_CONF_S
		{
			public int width;

			public int height;

			public int inter;

			public int qty;
		}

		/// <summary>
		/// HVT_ALL is 3. HVT_QUERY_LOG_S.type is declared int, so a value from this enum needs an
		/// explicit cast to be stored there.
		/// </summary>
		public enum HVT_LOG_TYPE_EN
		{
			HVT_LT_ALARM,
			HVT_LT_EXCEPTION,
			HVT_OPERATION,
			HVT_ALL
		}

		/// <summary>
		/// Six ints, 24 bytes. HVT_SYS_CONF_S holds two of them.
		/// </summary>
		public struct HVT_MASK_S
		{
			public int enable;

			public int x;

			public int y;

			public int w;

			public int h;

			public int color;
		}

		/// <summary>
		/// The bool fields marshal as 4-byte Win32 BOOLs. Six 4-byte fields plus reserv[10] make 64
		/// bytes, and 20 object entries of 64 bytes bring the total to 1344.
		/// </summary>
		public struct HVT_MEASURE_OBJECTS_S
		{
			public int count;

			public bool maxVisible;

			public bool minVisible;

			public int colorMode;

			public int level1;

			public int level2;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
			public int[] reserv;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
			public HVTNetInterface.HVT_MEASURE_OBJECT_INFO_S[] objects;
		}

		/// <summary>
		/// Four ints and three 4-byte bools end at offset 28, so the first double is padded to
		/// offset 32. Four doubles then bring each entry to 64 bytes.
		/// </summary>
		public struct HVT_MEASURE_OBJECT_INFO_S
		{
			public HVTNetInterface.HVT_MEASURE_OBJECT_TYPE_EN type;

			public int partial_correction;

			public int emiss;

			public int distance;

			public bool maxVisible;

			public bool minVisible;

			public bool avgVisible;

			public double start_x;

			public double start_y;

			public double end_x;

			public double end_y;
		}

		/// <summary>
		/// HVT_MOT_INVALID is 0, then point through line are 1 to 4.
		/// </summary>
		public enum HVT_MEASURE_OBJECT_TYPE_EN
		{
			HVT_MOT_INVALID,
			HVT_MOT_POINT,
			HVT_MOT_ELLIPSE,
			HVT_MOT_RECTANGLE,
			HVT_MOT_LINE
		}

		public enum HVT_MEASURE_TEMP_TYPE_EN
		{
			HVT_MTT_SPOT,
			HVT_MTT_LINE,
			HVT_MTT_AREA
		}

		/// <summary>
		/// Two ints, 8 bytes, nested as obj in HVT_REFER_TEMP_S.
		/// </summary>
		public struct HVT_MESURE_OBJECT_S
		{
			public int type;

			public int index;
		}

		/// <summary>
		/// Two 4-byte fields. HVT_MOTION_CONF_S holds two of them, 16 bytes.
		/// </summary>
		public struct HVT_MOTION_CH_CONF_S
		{
			public int enable;

			public HVTNetInterface.HVT_MOTION_SENSITIVITY_EN s;
		}

		public struct HVT_MOTION_CONF_S
		{
			public HVTNetInterface.HVT_MOTION_CH_CONF_S irimage;

			public HVTNetInterface.HVT_MOTION_CH_CONF_S visiable;
		}

		[UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
		public delegate int MOTION_CALLBACK(ref HVTNetInterface.HVT_MOTION_INFO_S motionInfo);

		/// <summary>
		/// Two ints, delivered to MOTION_CALLBACK.
		/// </summary>
		public struct HVT_MOTION_INFO_S
		{
			public int ch;

			public int state;
		}

		/// <summary>
		/// Ordinals fall as the names suggest: HVT_MS_HIGHT is 0 and HVT_MS_LOW is 3.
		/// </summary>
		public enum HVT_MOTION_SENSITIVITY_EN
		{
			HVT_MS_HIGHT,
			HVT_MS_MIDHIGHT,
			HVT_MS_MIDLOW,
			HVT_MS_LOW
		}

		/// <summary>
		/// Four inline ANSI buffers of 16, 16, 16 and 20 characters make 68 bytes. Longer strings
		/// are truncated when marshaled.
		/// </summary>
		public struct HVT_NETPORT_STATUS_S
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string ip;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string mask;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string gateway;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
			public string mac;
		}

		/// <summary>
		/// The four strings take 68 bytes, keeping the following ints 4-byte aligned. The total is
		/// 104 bytes. mac comes second here but last in HVT_NETPORT_STATUS_S, so the two cannot be
		/// copied field by position.
		/// </summary>
		public struct HVT_NETWORK_CONF_S
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string ip;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
			public string mac;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string mask;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string gw;

			public int stream_port;

			public int http_port;

			public int enable_alarm_center;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string alarm_center_ip;

			public int alarm_center_port;

			public int enable_dhcp;
		}

		/// <summary>
		/// Two ints and two 68-byte port blocks make 144 bytes.
		/// </summary>
		public struct HVT_NET_STATUS_S
		{
			public int dhcp_status;

			public int PPPoE_status;

			public HVTNetInterface.HVT_NETPORT_STATUS_S WAN;

			public HVTNetInterface.HVT_NETPORT_STATUS_S LAN;
		}

		/// <summary>
		/// user must hold exactly 32 entries, matching HVT_MAX_ONLINE_USER_NUM.
		/// </summary>
		public struct HVT_ONLINE_USER_CONTAINER_S
		{
			public int total;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public HVTNetInterface.HVT_ONLINE_USER_INFO_S[] user;
		}

		public struct HVT_ONLINE_USER_INFO_S
		{
			public int no;

			public int xfer_type;

			public int stream_type;

			public int frame_type;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string ip;
		}

		/// <summary>
		/// HVT_PP_WHITE_HOT is 0 and HVT_FA_BLACK_HOT is 1.
		/// </summary>
		public enum HVT_PALETTE_POLARITY_EN
		{
			HVT_PP_WHITE_HOT,
			HVT_FA_BLACK_HOT
		}

		/// <summary>
		/// Seven ints, 28 bytes. pallette_polarity is an int here rather than
		/// HVT_PALETTE_POLARITY_EN.
		/// </summary>
		public struct HVT_PALLATTE_PARA_S
		{
			public int pallette_id;

			public int pallette_polarity;

			public int uper_bound;

			public int lower_bound;

			public int isotherm_color;

			public int isotherm_temp;

			public int isotherm_height;
		}

		/// <summary>
		/// Two ints, 8 bytes, used by value inside many structs and by ref as a call argument.
		/// </summary>
		public struct HVT_POINT_S
		{
			public int x;

			public int y;
		}

		/// <summary>
		/// Values run from HVT_PTZA_MOVE (0) to HVT_PTZA_AUTOPAN (8).
		/// </summary>
		public enum HVT_PTZ_ACTION_EN
		{
			HVT_PTZA_MOVE,
			HVT_PTZA_FOCUS,
			HVT_PTZA_ZOOM,
			HVT_PTZA_IRIS,
			HVT_PTZA_STOP,
			HVT_PTZA_CALLPRESET,
			HVT_PTZA_SETPRESET,
			HVT_PTZA_AUX,
			HVT_PTZA_AUTOPAN
		}

		/// <summary>
		/// Values are indexes, not rates: HVT_BR_9600 is 3 and HVT_BR_115200 is 7. An int holding
		/// one of these holds the index.
		/// </summary>
		public enum HVT_PTZ_BAUDRATE_EN
		{
			HVT_BR_1200,
			HVT_BR_2400,
			HVT_BR_4800,
			HVT_BR_9600,
			HVT_BR_19200,
			HVT_BR_38400,
			HVT_BR_57600,
			HVT_BR_115200
		}

		/// <summary>
		/// Three ints and a 20-byte serial block make 32 bytes.
		/// </summary>
		public struct HVT_PTZ_CONF_S
		{
			public int speed;

			public int addr;

			public int protocol;

			public HVTNetInterface.HVT_SERIAL_CONF_S serial;
		}

		/// <summary>
		/// Values run 0 through 6 in declaration order.
		/// </summary>
		public enum HVT_PTZ_PROTOCOL_EN
		{
			HVT_PTZ__P,
			HVT_PTZ__P2,
			HVT_PTZ__P3,
			HVT_PTZ__D,
			HVT_PTZ__SAMSUNG,
			HVT_PTZ__PANASONIC,
			HVT_PTZ__SONY
		}

		/// <summary>
		/// type and two 24-byte dates make 52 bytes.
		/// </summary>
		public struct HVT_QUERY_FILE_S
		{
			public HVTNetInterface.HVT_FILE_TYPE_EN type;

			public HVTNetInterface.HVT_DATE_TIME_S from;

			public HVTNetInterface.HVT_DATE_TIME_S to;
		}

		/// <summary>
		/// type, two dates and all make 56 bytes.
		/// </summary>
		public struct HVT_QUERY_LOG_S
		{
			public int type;

			public HVTNetInterface.HVT_DATE_TIME_S from;

			public HVTNetInterface.HVT_DATE_TIME_S to;

			public int all;
		}

		public enum HVT_RECORD_TYPE_EN
		{
			HVT_RT_START,
			HVT_RT_STOP
		}

		/// <summary>
		/// Four ints, 16 bytes, passed by ref to HVT_GetRectExtremeGray.
		/// </summary>
		public struct HVT_RECT_S
		{
			public int x;

			public int y;

			public int w;

			public int h;
		}

		/// <summary>
		/// Two ints and an 8-byte object reference make 16 bytes, nested as refer in
		/// HVT_TEMP_CONF_S.
		/// </summary>
		public struct HVT_REFER_TEMP_S
		{
			public int type;

			public int refer_temp;

			public HVTNetInterface.HVT_MESURE_OBJECT_S obj;
		}

		public enum HVT_REFER_TEMP_TYPE_EN
		{
			HVT_RTT_CLOSE,
			HVT_RTT_AMBIENT,
			HVT_RTT_OBJECT
		}

		/// <summary>
		/// HVT_RT__ALL is 0 and HVT_RT_MEASURE_TEMP is 5. HVT_RT_STOP in HVT_RECORD_TYPE_EN is a
		/// different type with a similar prefix.
		/// </summary>
		public enum HVT_RESTORE_TYPE_EN
		{
			HVT_RT__ALL,
			HVT_RT_SYSTEM,
			HVT_RT_NETWORK,
			HVT_RT_ALARM,
			HVT_RT_RECSNAP,
			HVT_RT_MEASURE_TEMP
		}

		/// <summary>
		/// Two ints, ten 8-byte points and direct make 92 bytes.
		/// </summary>
		public struct HVT_RESTRICTED_ZONE_S
		{
			public int enable;

			public int point_num;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
			public HVTNetInterface.HVT_POINT_S[] points;

			public int direct;
		}

		/// <summary>
		/// Values run 0 through 3, with HVT_RS_IDLE last.
		/// </summary>
		public enum HVT_RREC_STATUS_EN
		{
			HVT_RS_TIMER,
			HVT_RS_ALARM,
			HVT_RS_MANUAL,
			HVT_RS_IDLE
		}

		/// <summary>
		/// Five ints, 20 bytes.
		/// </summary>
		public struct HVT_SERIAL_CONF_S
		{
			public int baudrate;

			public int parity;

			public int data_bits;

			public int stop_bits;

			public int flow_ctrl;
		}

		/// <summary>
		/// Eleven inline ANSI buffers plus two ints make 584 bytes. Each string is cut to fit its
		/// buffer, so subject keeps at most 63 characters and context 255.
		/// </summary>
		public struct HVT_SMTP_S
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string server;

			public int port;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string send;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string user;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string passwd;

			public int authen_mode;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string recipients1;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string recipients2;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string recipients3;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string recipients4;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
			public string subject;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
			public string context;
		}

		public struct HVT_SNAP_CONF_S
		{
			public HVTNetInterface.HVT_JPEG_CH_CONF_S ir_image;

			public HVTNetInterface.HVT_JPEG_CH_CONF_S visable;
		}

		/// <summary>
		/// Each storage entry is a 64-character dev plus four 4-byte fields, 80 bytes, so with four
		/// entries the container is 324 bytes.
		/// </summary>
		public struct HVT_STORAGE_CONTAINER_S
		{
			public int total;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public HVTNetInterface.HVT_STORAGE_INFO_S[] storage;
		}

		public struct HVT_STORAGE_INFO_S
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
			public string dev;

			public uint total;

			public uint available;

			public int status;

			public int used;
		}

		/// <summary>
		/// Values run from HVT_SS_NORMAL (0) to HVT_SS_NOPATITION (6).
		/// </summary>
		public enum HVT_STORAGE_STATUS_EN
		{
			HVT_SS_NORMAL,
			HVT_SS_RWERROR,
			HVT_SS_NOTFORMATED,
			HVT_SS_NOTEXIST,
			HVT_SS_FULL,
			HVT_SS_FORMATTING,
			HVT_SS_NOPATITION
		}

		public enum HVT_STORAGE_TYPE_EN
		{
			HVT_ST_LOCAL,
			HVT_ST_FTP
		}

		/// <summary>
		/// mode, a 16-character ip, port and heartbeat make 28 bytes.
		/// </summary>
		public struct HVT_STREAM_TRANS_CONF_S
		{
			public int mode;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string ip;

			public int port;

			public int heartbeat;
		}

		/// <summary>
		/// Values run from HVT_ST_MAJOR (0) to HVT_ST_TALK (4).
		/// </summary>
		public enum HVT_STREAM_TYPE_EN
		{
			HVT_ST_MAJOR,
			HVT_ST_MINOR,
			HVT_ST_JPEG,
			HVT_ST_AUDIO,
			HVT_ST_TALK
		}

		/// <summary>
		/// Marshaled size is 176 bytes; name starts at offset 44 and font at 112. Both int arrays
		/// need length 2 whenever the struct is passed.
		/// </summary>
		public struct HVT_SYS_CONF_S
		{
			public int language;

			public HVTNetInterface.HVT_AUTO_REBOOT_S reboot;

			public int format;

			public int storage;

			public int overRide;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public int[] alarm_in_type;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public int[] alarm_out_type;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string name;

			public int show_name;

			public HVTNetInterface.HVT_POINT_S name_pos;

			public int show_date;

			public HVTNetInterface.HVT_POINT_S date_pos;

			public int show_logo;

			public HVTNetInterface.HVT_POINT_S logo_pos;

			public HVTNetInterface.HVT_FONT_S font;

			public HVTNetInterface.HVT_MASK_S visable_mask;

			public HVTNetInterface.HVT_MASK_S ir_mask;
		}

		/// <summary>
		/// Five 4-byte fields, 20 bytes, two of them enums passed as int.
		/// </summary>
		public struct HVT_TEMP_ALARM_INFO_S
		{
			public HVTNetInterface.HVT_MEASURE_TEMP_TYPE_EN measure_temp_type;

			public int no;

			public HVTNetInterface.HVT_TEMP_ALARM_MODE_EN alarm_mode;

			public int gray;

			public int temp;
		}

		/// <summary>
		/// HVT_TAM_HIGH is 0 and HVT_TAM_DIFF is 3. The alarm_mode fields in the spot, line and
		/// area structs are plain int.
		/// </summary>
		public enum HVT_TEMP_ALARM_MODE_EN
		{
			HVT_TAM_HIGH,
			HVT_TAM_LOW,
			HVT_TAM_AVG,
			HVT_TAM_DIFF
		}

		/// <summary>
		/// enable, a 32-character name, point_num, ten points and four ints make 136 bytes.
		/// </summary>
		public struct HVT_TEMP_AREA_S
		{
			public int enable;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string name;

			public int point_num;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
			public HVTNetInterface.HVT_POINT_S[] points;

			public int emiss;

			public int distance;

			public int alarm_mode;

			public int alarm_value;
		}

		/// <summary>
		/// Six ints and a 16-byte HVT_REFER_TEMP_S make 40 bytes.
		/// </summary>
		public struct HVT_TEMP_CONF_S
		{
			public int unit;

			public int lens_class;

			public int barlow;

			public int ffc_inter;

			public int ffc_diff;

			public int alert_color;

			public HVTNetInterface.HVT_REFER_TEMP_S refer;
		}

		/// <summary>
		/// enable, a 32-character name, three points and four ints make 76 bytes.
		/// </summary>
		public struct HVT_TEMP_LINE_S
		{
			public int enable;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string name;

			public HVTNetInterface.HVT_POINT_S start;

			public HVTNetInterface.HVT_POINT_S end;

			public HVTNetInterface.HVT_POINT_S anchor;

			public int emiss;

			public int distance;

			public int alarm_mode;

			public int alarm_value;
		}

		/// <summary>
		/// Four 64-byte spots, two 76-byte lines and four 136-byte areas, plus three counts, make
		/// 964 bytes. Every array, including each area's points, must be allocated at full length.
		/// </summary>
		public struct HVT_TEMP_OBJECTS_S
		{
			public int spot_num;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public HVTNetInterface.HVT_TEMP_SPOT_S[] spots;

			public int line_num;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
			public HVTNetInterface.HVT_TEMP_LINE_S[] line;

			public int area_num;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
			public HVTNetInterface.HVT_TEMP_AREA_S[] area;
		}

		/// <summary>
		/// enable, a 32-character name, a point and five ints make 64 bytes.
		/// </summary>
		public struct HVT_TEMP_SPOT_S
		{
			public int enable;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string name;

			public HVTNetInterface.HVT_POINT_S point;

			public int size;

			public int emiss;

			public int distance;

			public int alarm_mode;

			public int alarm_value;
		}

		/// <summary>
		/// The same 32-byte shape as HVT_EXTREME_GRAY_S, but the three temperatures are int instead
		/// of float.
		/// </summary>
		public struct HVT_TEMP_STAT_S
		{
			public short min_x;

			public short min_y;

			public short max_x;

			public short max_y;

			public uint min_gray;

			public uint max_gray;

			public uint avg_gray;

			public int min_temp;

			public int max_temp;

			public int avg_temp;
		}

		/// <summary>
		/// HVT_TUT_C is 0, HVT_TUT_F is 1 and HVT_TUT_K is 2.
		/// </summary>
		public enum HVT_TEMP_UNIT_TYPE_EN
		{
			HVT_TUT_C,
			HVT_TUT_F,
			HVT_TUT_K
		}

		/// <summary>
		/// Five ints, 20 bytes, nested in rule, recording and snapshot settings.
		/// </summary>
		public struct HVT_TIME_PHASE_S
		{
			public int enable;

			public int start_hour;

			public int start_min;

			public int end_hour;

			public int end_min;
		}

		public struct HVT_TIME_S
		{
			public int hour;

			public int min;
		}

		/// <summary>
		/// Two 32-character buffers and an int make 68 bytes, so HVT_USER_S with eight users is 548
		/// bytes.
		/// </summary>
		public struct HVT_USER_INFO_S
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string name;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string passwd;

			public int right;
		}

		/// <summary>
		/// HVT_UR_ADMIN is 0 and HVT_UR_NORMAL is 1.
		/// </summary>
		public enum HVT_USER_RIGHT_EN
		{
			HVT_UR_ADMIN,
			HVT_UR_NORMAL
		}

		public struct HVT_USER_S
		{
			public int count;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public HVTNetInterface.HVT_USER_INFO_S[] users;
		}

		/// <summary>
		/// HVT_VF_PAL is 0 and HVT_VF_NTSC is 1.
		/// </summary>
		public enum HVT_VIDEO_FORMAT_EN
		{
			HVT_VF_PAL,
			HVT_VF_NTSC
		}

		/// <summary>
		/// HVT_XT_TCP is 0, HVT_XT_UDP is 1 and HVT_XT_MUL is 2.
		/// </summary>
		public enum HVT_XFER_TYPE_EN
		{
			HVT_XT_TCP,
			HVT_XT_UDP,
			HVT_XT_MUL
		}

		/// <summary>
		/// Each step doubles the factor while the stored value rises by one: HVT_ZS_1X is 0 and
		/// HVT_ZS_8X is 3.
		/// </summary>
		public enum HVT_ZOOM_SIZE_EN
		{
			HVT_ZS_1X,
			HVT_ZS_2X,
			HVT_ZS_4X,
			HVT_ZS_8X
		}
	}
}
