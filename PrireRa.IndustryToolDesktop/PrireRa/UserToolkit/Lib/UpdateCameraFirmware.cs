namespace PrireRa.UserToolkit.Lib
{
	/// <summary>
	/// 相机升级状态
	/// </summary>
	public enum FirmwareUpdateStateFlag
	{
		/// <summary>
		/// 读取Hex文件
		/// </summary>
		ReadingHexFile,
		/// <summary>
		/// 连接
		/// </summary>
		Connecting,
		/// <summary>
		/// 认证
		/// </summary>
		Authenticating,
		/// <summary>
		/// 擦写
		/// </summary>
		Erasing,
		/// <summary>
		/// 烧写
		/// </summary>
		Burning,
		/// <summary>
		/// 校验
		/// </summary>
		Verifying,
		Succeeded,
		NoDataReturned,
		ExceptionOccured
	}

	/// <summary>
	/// 升级结果
	/// </summary>
	public enum FirmwareUpdateResult
	{
		None,
		DownloadingFirmware,
		FailedToDownloadFirmware,
		DownloadedFirmware,
		UpdatingFirmware,
		DownloadingParamSetting,
		FailedToDownloadParamSetting,
		RestoringParamSetting,
		WaitingForUnpluginAndPlugin,
		Rebooting,
		WritedDone,
		ReadyToSetParams,
		Succeeded,
		AlreadyUpToDate,
		FirmwareFileError,
		ConnectionBroken,
		UpdateCancel,
		/// <summary>
		/// 失败
		/// </summary>
		Failed,
		FailedBecauseOfOffline,
		FailedNoFirmwareFileSelected,
		FailedRecoveriedParams,
		NotSupportWhileFlying,
		FailedWhileUploading
	};
}
