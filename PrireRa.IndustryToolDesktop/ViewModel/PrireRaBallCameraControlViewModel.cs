/*
 * Runs a repeated photo-capture test against a device and reports its progress through bindable
 * properties. StartTestingAsync sends a capture command up to TestTotal times, pausing
 * TestTimeSpan seconds between attempts. It stops early after TestDeadTime consecutive failures,
 * or when StopTesting cancels the shared _cts. IsTestingEnabled is false while a run is active, so
 * the UI can block a second start.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class PrireRaBallCameraControlViewModel : PrireRaCameraControlViewModelBase
    {
        /// <summary>
        /// 控制测试的tokensource
        /// </summary>
        CancellationTokenSource _cts;

        /// <summary>
        /// Successful captures in the current run; reset to 0 when a run starts.
        /// </summary>
        private int _TestDoneCount;
        public int TestDoneCount
        {
            get { return _TestDoneCount; }
            set { Set(ref _TestDoneCount, value); }
        }

        /// <summary>
        /// Total failed captures in the run, not just consecutive ones; also reset at start.
        /// </summary>
        private int _TestFailedCount;
        public int TestFailedCount
        {
            get { return _TestFailedCount; }
            set { Set(ref _TestFailedCount, value); }
        }

        private bool _IsTestingEnabled;
        /// <summary>
        /// 是否允许开启测试
        /// </summary>
        public bool IsTestingEnabled
        {
            get { return _IsTestingEnabled; }
            set { Set(ref _IsTestingEnabled, value); }
        }

        private int _TestTotal;

        /// <summary>
        /// 总测试数量
        /// </summary>
        public int TestTotal
        {
            get
            { return _TestTotal; }
            set
            { Set(ref _TestTotal, value); }
        }

        /// <summary>
        /// Values below 0.1 are raised to 0.1 seconds when a run starts.
        /// </summary>
        private float _TestTimeSpan;
        /// <summary>
        /// 测试的时间间隔，单位秒
        /// </summary>
        public float TestTimeSpan
        {
            get
            { return _TestTimeSpan; }
            set
            { Set(ref _TestTimeSpan, value); }
        }


        /// <summary>
        /// The test loop uses this as a count of consecutive failed commands, with values below 1
        /// treated as 1.
        /// </summary>
        private int _TestDeadTime;

        /// <summary>
        /// 死机时间，当在死机时间里一直超时则判断为死机，单位秒
        /// </summary>
        public int TestDeadTime
        {
            get
            { return _TestDeadTime; }
            set
            { Set(ref _TestDeadTime, value); }
        }


        private System.Windows.Input.ICommand _StartTestingCommand;
        public System.Windows.Input.ICommand StartTestingCommand
        {
            // Created on first access and cached; the lambda starts the async void run without
            // awaiting it.
            get
            { return _StartTestingCommand ?? (_StartTestingCommand = new RelayCommand(() => { StartTestingAsync(); })); }
        }

        private System.Windows.Input.ICommand _StopTestingCommand;
        public System.Windows.Input.ICommand StopTestingCommand
        {
            get
            { return _StopTestingCommand ?? (_StopTestingCommand = new RelayCommand(() => { StopTesting(); })); }
        }


        /// <summary>
        /// Sets test defaults: 100 attempts, 3 s apart, stop after 10 failures in a row. The last
        /// three assignments set base-class fields.
        /// </summary>
        public PrireRaBallCameraControlViewModel(SynchronizationContext uiContext, PrireRa.Copters.EHCopter.LoadDevice loadDevice)
            : base(uiContext, loadDevice)
        {
            _IsTestingEnabled = true;
            _TestTotal = 100;
            _TestTimeSpan = 3;
            _TestDeadTime = 10;
            _ipLastNum = 10;
            _localImageUrlFormat = "http://{0}/userdata/{{filename}}";
            _isSupportedRtmp = true;
        }

        /// <summary>
        /// 开始测试
        /// </summary>
        private async void StartTestingAsync()
        {
            IsTestingEnabled = false;
            RequestingForTakingPhoto = true;
            TestFailedCount = 0;
            TestDoneCount = 0;
            // Each run gets a fresh source, so StopTesting cancels only the latest run.
            _cts = new CancellationTokenSource();
            var failCount = 0;//记录失败累计次数
            // For example, a TestTimeSpan of 0.05 gives a 0.1 s delay, and 3 gives 3 s.
            var timeSpan = System.TimeSpan.FromSeconds(TestTimeSpan > 0.1 ? TestTimeSpan : 0.1);//至少要0.1s的间隔，否则TAKEPHOTO指令会打爆gimbal
            var deadTime = TestDeadTime >= 1 ? TestDeadTime : 1;//死机数
            for (int i = 0; i < TestTotal; i++)
            {
                // The token lets a stop request end the wait for this command's result.
                var result = await SendCommandAsync(CMDTYPE.CaptureImag,
                    1, 0, 0, 0, 2, _cts.Token);
                if (result.Item1 == Result.Succeeded)
                {
                    PlayTakePicSound();
                    TestDoneCount++;
                    // Only consecutive failures count toward deadTime. With deadTime 10, nine
                    // failures followed by a success start the count over.
                    failCount = 0;
                }
                else
                {
                    TestFailedCount++;
                    failCount++;
                    if (failCount >= deadTime) { break; }
                }

                if (_cts.IsCancellationRequested) { break; }//在拍照回调之前退出的话，不会等待到返回值，直接在这里退出
                try
                {
                    // The delay ends early with TaskCanceledException when a stop is requested
                    // during the pause.
                    await System.Threading.Tasks.Task.Delay(timeSpan, _cts.Token);
                }
                catch (TaskCanceledException)
                {
                    break;
                }
            }
            RequestingForTakingPhoto = false;
            IsTestingEnabled = true;
            // No message after a user stop. A run that ended through the failure limit shows "结束！"
            // with a warning icon. A run that made all TestTotal attempts shows "完成！".
            if (!_cts.IsCancellationRequested)
            {
                var isSuccess = TestDoneCount + TestFailedCount == TestTotal;
                System.Windows.MessageBox.Show(
                    "测试"
                    + (isSuccess ? "完成！" : "结束！")
                    ,
                    $"云台拍照测试",
                    System.Windows.MessageBoxButton.OK,
                    isSuccess ? System.Windows.MessageBoxImage.None : System.Windows.MessageBoxImage.Warning);
            }
        }

        private void StopTesting()
        {
            // _cts is null until the first run starts, so the null check makes a stop before any
            // start do nothing.
            _cts?.Cancel();
        }
    }
}
