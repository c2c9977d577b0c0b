/*
 * Runs a step-by-step compass calibration screen for a copter. While the step is Step2 or Step3 it
 * records accelerometer and magnetometer samples from two sensor event streams, lights segments of
 * a horizontal and a vertical 60-segment ring as the device is turned, and tracks which key
 * headings have been reached in one bitmask. Once every heading is covered, or more than 400
 * primary samples are stored, it fits a sphere to each compass's samples by least squares and
 * takes the sphere's centre as the offset to remove. The new offsets are the copter's earlier
 * offsets minus that centre, written as COMPASS_OFS_* and COMPASS_OFS2_* parameters once the
 * copter is connected. StartCalibrate must run first because it clears the samples and restores
 * the -1000 sentinels that mark values not yet read; FinishCalibrate moves to Result, where the
 * handlers stop storing samples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.Copters;
using GalaSoft.MvvmLight.Command;
using PrireRa.IndustryToolDesktop.Helpers;
using System.Windows.Input;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class CompassCalibrateViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region
        /// <summary>
        /// Primary-compass samples from SensorDataReceived, stored only when some magnetic axis
        /// moved by more than 2; used by the sphere fit and by the 400-sample stop rule.
        /// </summary>
        List<CompassBean> _datacompass1 = new List<CompassBean>();
        /// <summary>
        /// Second-compass samples from ScaleImu2Received, stored without the change filter and
        /// fitted only by WriteValue2.
        /// </summary>
        List<CompassBean> _datacompass2 = new List<CompassBean>();
        /// <summary>
        /// Coverage bitmask set by CalToByte: bits 0-3 for four horizontal headings, bits 4-7 for
        /// four vertical ones; 0x0f moves to Step3 and 0xff finishes.
        /// </summary>
        byte _buff = 0x00;
        /// <summary>
        /// Second compass's current offsets read from parameters; -1000 means not yet read, so
        /// DrawCompassData keeps trying until each read succeeds.
        /// </summary>
        float COMPASS_OFS2_X;
        float COMPASS_OFS2_Y;
        float COMPASS_OFS2_Z;
        /// <summary>
        /// First offsets reported by SensorOffsetsReceived during this run, -1000 until received;
        /// the new primary offsets are computed relative to them.
        /// </summary>
        float _firstDataOfsX;
        float _firstDataOfsY;
        float _firstDataOfsZ;
        /// <summary>
        /// Computed offsets waiting to be written; a primary value of -1000 means that axis is
        /// skipped.
        /// </summary>
        float _newOffsetX;
        float _newOffsetY;
        float _newOffsetZ;
        float _newOffset2X;
        float _newOffset2Y;
        float _newOffset2Z;
        /// <summary>
        /// Magnitude extremes passed from WriteValue to WriteValueAsync: set 1 is the raw field
        /// length, set 2 the distance from the fitted centre.
        /// </summary>
        double _tempmagmax1 = 0f;
        double _tempmagmax2 = 0f;
        double _tempmagmin1 = 0f;
        double _tempmagmin2 = 0f;
        double _pre1 = 0;
        double _pre2 = 0;
        /// <summary>
        /// Keep the write loops polling until a connected copter takes the values.
        /// </summary>
        bool _writeValueFlag = false;
        bool _writeValueFlag2 = false;

        CompassCalibrationStepState _step;
        ICopter _copter;
        double _deviationBefore;
        double _deviationAfter;
        bool _isPassed;
        bool _isCalculation;
        /// <summary>
        /// Last stored primary sample, compared against each new reading to drop ones that barely
        /// moved.
        /// </summary>
        CompassBean _lastCompassValue;
        /// <summary>
        /// True between StartCalibrate and FinishCalibrate, so closing the window mid-run still
        /// calls FinishCalibrate.
        /// </summary>
        bool _isCalibrating;
        #endregion
        #region property

        public double DeviationAfter
        {
            get { return _deviationAfter; }
            set
            {
                base.Set<double>("DeviationAfter", ref _deviationAfter, value);
            }
        }

        public double DeviationBefore
        {
            get { return _deviationBefore; }
            set
            {
                base.Set<double>("DeviationBefore", ref _deviationBefore, value);
            }
        }


        /// <summary>
        /// Moves the three event subscriptions from the old copter to the new one; assigning null
        /// detaches them, which is how Dispose stops sampling. The equality check keeps a repeated
        /// assignment from subscribing twice.
        /// </summary>
        public ICopter Copter
        {
            get { return _copter; }
            set
            {
                if (_copter != value)
                {
                    if (_copter != null)
                    {
                        _copter.SensorDataReceived -= Copter_SensorDataReceived;
                        _copter.ScaleImu2Received -= Copter_ScaleImu2Received;
                        _copter.SensorOffsetsReceived -= Copter_SensorOffsetsReceived;
                    }

                    _copter = value;

                    if (_copter != null)
                    {
                        _copter.SensorDataReceived += Copter_SensorDataReceived;
                        _copter.ScaleImu2Received += Copter_ScaleImu2Received;
                        _copter.SensorOffsetsReceived += Copter_SensorOffsetsReceived;
                    }
                }
            }
        }

        public bool IsPassed
        {
            get { return _isPassed; }
            set
            {
                base.Set<bool>("IsPassed", ref _isPassed, value);
            }
        }

        public bool IsCalculation
        {
            get { return _isCalculation; }
            set
            {
                base.Set<bool>("IsCalculation", ref _isCalculation, value);
            }
        }

        public CompassCalibrationStepState Step
        {
            get { return _step; }
            set
            {
                base.Set<CompassCalibrationStepState>("Step", ref _step, value);
            }
        }

        /// <summary>
        /// One ring segment per 6 degrees; IsEnabled marks the headings already covered.
        /// </summary>
        readonly List<EllipseItem> efx;
        readonly List<EllipseItem> efy;

        public List<EllipseItem> HorizontalEllipseItems
        {
            get { return efx; }
        }

        public List<EllipseItem> VerticalEllipseItems
        {
            get { return efy; }
        }


        #endregion

        #region constructor

        /// <summary>
        /// Builds both rings with Index 1 to 60; StartCalibrate and CalToByte index them assuming
        /// exactly 60 entries.
        /// </summary>
        public CompassCalibrateViewModel()
        {
            efx = new List<EllipseItem>();
            efy = new List<EllipseItem>();
            for (int i = 0; i < 60; i++)
            {
                HorizontalEllipseItems.Add(new EllipseItem() { Index = i + 1 });
                VerticalEllipseItems.Add(new EllipseItem() { Index = i + 1 });
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// reset IU to first step.
        /// </summary>
        public void Dispose()
        {
            // Clearing Copter unsubscribes the handlers, so no samples arrive after the view
            // unloads.
            Copter = null;
            Step = CompassCalibrationStepState.Step1;
        }

        #endregion


        #region command
        private RelayCommand _viewLoadedCommand;
        private RelayCommand _viewUnloadedCommand;
        private RelayCommand _recalibrateBtnCommand;
        private RelayCommand _nextStepCommand;
        private ICommand _closeCommand;
        public RelayCommand ViewLoadedCommand
        {
            get { return _viewLoadedCommand ?? (_viewLoadedCommand = new RelayCommand(() => { Step = CompassCalibrationStepState.Step1; })); }
        }
        public RelayCommand ViewUnloadedCommand
        {
            get
            {
                return _viewUnloadedCommand ?? (_viewUnloadedCommand = new RelayCommand(() =>
                                           {
                                               Dispose();
                                           }));
            }
        }

        public RelayCommand RecalibrateCommand
        {
            get
            {
                return _recalibrateBtnCommand ?? (_recalibrateBtnCommand = new RelayCommand(() =>
                {
                    // Goes straight into sampling: Step2 is the first step in which the handlers
                    // store data, and StartCalibrate clears the previous run's samples, rings and
                    // sentinels.
                    Step = CompassCalibrationStepState.Step2;
                    StartCalibrate();
                }));
            }
        }
        public RelayCommand NextStepCommand
        {
            get
            {
                return _nextStepCommand ?? (_nextStepCommand = new RelayCommand(
                () =>
                {
                    // Step1 starts calibration and advances to Step2, Step2 advances to Step3, and
                    // from Step3 on the command does nothing; Step + 1 relies on these enum values
                    // being consecutive.
                    if (Step < CompassCalibrationStepState.Step3)
                    {
                        if (Step == CompassCalibrationStepState.Step1)
                        {
                            StartCalibrate();
                        }
                        Step = Step + 1;
                    }
                }));
            }
        }
        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new RelayCommand<Window>((e) =>
                 {
                     // Closing mid-run goes through FinishCalibrate so the copter's data request
                     // made by StartCalibrate is undone.
                     if (_isCalibrating)
                     {
                         FinishCalibrate();
                     }
                     if (e != null)
                     {
                         e.Close();
                     }
                 }));
            }
        }

        #endregion

        /// <summary>
        /// Resets every per-run value before new samples are taken; the handlers only test Step, so
        /// this reset is what separates one run from the next.
        /// </summary>
        private void StartCalibrate()
        {
            _datacompass1.Clear();
            _datacompass2.Clear();
            _buff = 0x00;
            // -1000 marks each value as unknown; the event handlers and DrawCompassData fill them
            // from the first offset event or parameter read.
            _firstDataOfsY = -1000;
            _firstDataOfsX = -1000;
            _firstDataOfsZ = -1000;
            _newOffsetX = -1000;
            _newOffsetY = -1000;
            _newOffsetZ = -1000;
            _lastCompassValue = null;
            COMPASS_OFS2_X = -1000;
            COMPASS_OFS2_Y = -1000;
            COMPASS_OFS2_Z = -1000;
            DeviationAfter = 0;
            IsCalculation = false;
            IsPassed = false;
            // Unlights all 60 segments of both rings.
            for (int i = 0; i < 60; i++)
            {
                HorizontalEllipseItems[i].IsEnabled = false;
                VerticalEllipseItems[i].IsEnabled = false;
            }

            // Only when connected: stops all copter data and requests the special stream with
            // arguments 1 and 10; _isCalibrating is set either way.
            if (Copter != null && Copter.IsAbsolutelyConnected)
            {
                Copter.StopAllCopterDataAsync();
                Copter.RequestSpecialDataAsync((byte)1, (byte)10);
            }

            _isCalibrating = true;
        }

        /// <summary>
        /// Calls GetCopterDataAsync when connected, pairing with StopAllCopterDataAsync in
        /// StartCalibrate, and moves to Result so the handlers stop storing samples.
        /// </summary>
        private void FinishCalibrate()
        {
            if (Copter != null && Copter.IsAbsolutelyConnected)
            {
                Copter.GetCopterDataAsync();
            }
            Step = CompassCalibrationStepState.Result;
            _isCalibrating = false;
        }

        /// <summary>
        /// Called for each stored primary sample: updates rings and bitmask, reads the second
        /// compass's offsets, then decides whether to finish. It is async void, so while it awaits
        /// a parameter read further samples can be handled.
        /// </summary>
        private async void DrawCompassData(CompassBean data, ICopter copter)
        {
            if (copter == null)
            {
                return;
            }
            // Both tests use only the accelerometer; a sample that is neither level nor on its
            // side adds no coverage but is still stored for the fit.
            if (CheckIfIsHorizontal(data))
            {
                CalToByte(data, true);
            }
            if (CheckIfIsVertical(data))
            {
                CalToByte(data, false);
            }

            try
            {
                // Exceptions from the reads are swallowed, leaving the -1000 sentinel so the read
                // is tried again on the next sample.
                if (COMPASS_OFS2_X == -1000)
                {
                    COMPASS_OFS2_X = (float)(await copter.GetParamAsync("COMPASS_OFS2_X"));
                }

                if (COMPASS_OFS2_Y == -1000)
                {
                    COMPASS_OFS2_Y = (float)(await copter.GetParamAsync("COMPASS_OFS2_Y"));
                }

                if (COMPASS_OFS2_Z == -1000)
                {
                    COMPASS_OFS2_Z = (float)(await copter?.GetParamAsync("COMPASS_OFS2_Z"));
                }
            }
            catch (Exception)
            { }

            // More than 400 stored primary samples ends the run even if not all headings were
            // covered; on this path only the primary compass is written.
            if (_datacompass1.Count > 400)
            {
                IsCalculation = true;
                FinishCalibrate();
                WriteValue(copter);
            }

            // All eight headings reached: finish, write the primary offsets, and write the second
            // compass only if all three of its current offsets were read.
            if (_buff == 0xff)
            {
                IsCalculation = true;
                FinishCalibrate();
                WriteValue(copter);
                if (COMPASS_OFS2_X != -1000 && COMPASS_OFS2_Y != -1000 && COMPASS_OFS2_Z != -1000)
                {
                    WriteValue2(copter);
                }
            }
            else if ((_buff & 0x0f) == 0x0f)
            {
                // All four horizontal headings reached, so the user moves on to the vertical turn.
                Step = CompassCalibrationStepState.Step3;
            }
        }

        /// <summary>
        /// Maps one sample to a ring segment and sets bitmask bits when the heading lies close to
        /// one of the four axis directions of that plane.
        /// </summary>
        private void CalToByte(CompassBean data, bool isHorizontal)
        {
            int temprad;
            if (isHorizontal)
            {
                // Horizontal angle from atan2(x, y), negated, scaled so temprad is a multiple of 4
                // in -180..180; e.g. atan2 = pi/2 gives -22.5, truncated to -22, times 4 is -88.
                temprad = (int)((-(Math.Atan2((double)data.xmag, (double)data.ymag))) / Math.PI * 45) * 4;//円の位置 ;
            }
            else
            {
                // Vertical angle uses atan2(y, z) with the same scaling and no negation.
                temprad = (int)((Math.Atan2((double)data.ymag, (double)data.zmag)) / Math.PI * 45) * 4;//円の位置 ;
            }
            double tempsin = 0;
            double tempcos = 0;
            double tempcossin = 0;
            // Truncates toward zero to a multiple of 5.625; e.g. 88 becomes 15 x 5.625 = 84.375,
            // whose sine 0.9952 passes the 0.995 test, while 84 becomes 78.75 and fails.
            var temprad2 = ((int)(temprad / 5.625)) * 5.625;

            tempsin = Math.Sin((temprad2 * Math.PI / 180));
            // tempcossin is the same sine as tempsin and drives the vertical bits.
            tempcossin = Math.Sin((temprad2 * Math.PI / 180));
            tempcos = Math.Cos((temprad2 * Math.PI / 180));

            // Wrapping gives 0..356, so k = temprad / 6 is 0..59, one segment; e.g. -88 becomes
            // 272 and k = 45.
            if (temprad < 0)
            {
                temprad += 360;
            }
            var k = (int)(temprad / 6);
            if (isHorizontal)
            {
                // The horizontal ring is filled mirrored, so k = 45 lights segment 14.
                int m = 59 - k;
                if (m < HorizontalEllipseItems.Count)
                {
                    HorizontalEllipseItems[m].IsEnabled = true;
                }
                // 0.995 passes only when temprad2 is within about 5.7 degrees of the axis, e.g. 0
                // or +-5.625 for cosine; bits are only ever set here and cleared only by
                // StartCalibrate.
                if (tempsin > 0.995)
                {
                    _buff = (byte)(_buff | 0b00000001);
                }
                if (tempcos > 0.995)
                {
                    _buff = (byte)(_buff | 0b00000010);
                }
                if (tempsin < -0.995)
                {
                    _buff = (byte)(_buff | 0b00000100);
                }
                if (tempcos < -0.995)
                {
                    _buff = (byte)(_buff | 0b00001000);
                }
            }
            else
            {
                if (k < VerticalEllipseItems.Count)
                {
                    VerticalEllipseItems[k].IsEnabled = true;
                }
                if (tempcossin > 0.995)
                {
                    _buff = (byte)(_buff | 0b00010000);
                }
                if (tempcos > 0.995)
                {
                    _buff = (byte)(_buff | 0b00100000);
                }
                if (tempcossin < -0.995)
                {
                    _buff = (byte)(_buff | 0b01000000);
                }
                if (tempcos < -0.995)
                {
                    _buff = (byte)(_buff | 0b10000000);
                }
            }

        }

        /// <summary>
        /// Fits a sphere to the primary samples and prepares the offsets; _datacompass1 must be
        /// non-empty because data[0] seeds the extremes.
        /// </summary>
        private void WriteValue(ICopter copter)
        {
            double maxX = 0;
            double minX = 0;
            double maxY = 0;
            double minY = 0;
            double maxXY = 0;
            double maxYZ = 0;
            double maxZX = 0;
            double X2 = 0;
            double Y2 = 0;
            double Z2 = 0;
            double temp = 0f;
            double OfsX = 0;
            double OfsY = 0;
            double OfsZ = 0;
            double k1 = 0;
            double k2 = 0;
            double k3 = 0;
            double t = 0;
            double RMX = 0;
            double RMY = 0;
            double RMZ = 0;
            double jz = 0;

            var data = _datacompass1.ToArray();
            int cnt = data.Length;
            // Raw field-length extremes, seeded from the first sample.
            minX = maxX = Math.Sqrt(Math.Pow((double)data[0].xmag, 2) + Math.Pow((double)data[0].ymag, 2) + Math.Pow((double)data[0].zmag, 2));
            foreach (var item in data)
            {
                double currentMagValue = Math.Sqrt(Math.Pow((double)item.xmag, 2) + Math.Pow((double)item.ymag, 2) + Math.Pow((double)item.zmag, 2));
                if (currentMagValue < minX)
                {
                    minX = currentMagValue;
                }
                if (currentMagValue > maxX)
                {
                    maxX = currentMagValue;
                }

                // Sums for the normal equations of x^2 + y^2 + z^2 = A x + B y + C z - D: maxYZ
                // holds the x*z sum and maxZX the y*z sum, RMX..RMZ hold each axis times r^2, and
                // jz holds minus the sum of r^2.
                X2 += Math.Pow((double)item.xmag, 2);
                Y2 += Math.Pow((double)item.ymag, 2);
                Z2 += Math.Pow((double)item.zmag, 2);
                maxXY += item.xmag * item.ymag;
                maxYZ += item.xmag * item.zmag;
                maxZX += item.ymag * item.zmag;
                OfsX += item.xmag;
                OfsY += item.ymag;
                OfsZ += item.zmag;
                temp = item.xmag * item.xmag + item.ymag * item.ymag + item.zmag * item.zmag;
                RMX += item.xmag * temp;
                RMY += item.ymag * temp;
                RMZ += item.zmag * temp;
                jz += -temp;
            }
            // Row i of the inverted 4x4 matrix times the right-hand side gives A, B, C; halving
            // gives the centre because A = 2 cx. E.g. points on a sphere centred (10, 0, 0)
            // satisfy r^2 = 20x - (100 - R^2), so k1 = 10.
            double[,] juzhen1 = MatrixUtil2.InverseMatrix(new double[,]{
                                          {X2,maxXY,maxYZ,-OfsX},
                                          {maxXY,Y2,maxZX,-OfsY},
                                          {maxYZ,maxZX,Z2,-OfsZ},
                                          {-OfsX,-OfsY,-OfsZ,cnt}},4);

            k1 = (RMX * juzhen1[0, 0] + RMY * juzhen1[0, 1] + RMZ * juzhen1[0, 2] + jz * juzhen1[0, 3]) / 2;
            k2 = (RMX * juzhen1[1, 0] + RMY * juzhen1[1, 1] + RMZ * juzhen1[1, 2] + jz * juzhen1[1, 3]) / 2;
            k3 = (RMX * juzhen1[2, 0] + RMY * juzhen1[2, 1] + RMZ * juzhen1[2, 2] + jz * juzhen1[2, 3]) / 2;

            // Second pass measures each sample's distance from the fitted centre; a good fit makes
            // these nearly equal.
            minY = maxY = Math.Sqrt(Math.Pow((double)(data[0].xmag - k1), 2) + Math.Pow((double)(data[0].ymag - k2), 2) + Math.Pow((double)(data[0].zmag - k3), 2));
            foreach (var item in data)
            {
                t = Math.Sqrt(Math.Pow((double)(item.xmag - k1), 2) + Math.Pow((double)(item.ymag - k2), 2) + Math.Pow((double)(item.zmag - k3), 2));
                if (t < minY)
                {
                    minY = t;
                }
                if (t > maxY)
                {
                    maxY = t;
                }
            }
            // New offset is the first reported offset minus the centre; it stays -1000 and is not
            // written if no offset event arrived.
            _newOffsetX = _firstDataOfsX != -1000 ? (float)(_firstDataOfsX - k1) : -1000;
            _newOffsetY = _firstDataOfsY != -1000 ? (float)(_firstDataOfsY - k2) : -1000;
            _newOffsetZ = _firstDataOfsZ != -1000 ? (float)(_firstDataOfsZ - k3) : -1000;
            _tempmagmax1 = maxX;
            _tempmagmax2 = maxY;
            _tempmagmin1 = minX;
            _tempmagmin2 = minY;
            _writeValueFlag = true;
            WriteValueAsync(copter);
        }

        /// <summary>
        /// On a thread-pool thread, polls every 100 ms until the copter is connected, writes the
        /// known primary offsets, then publishes deviations and clears IsCalculation, ending the
        /// busy state DrawCompassData set.
        /// </summary>
        private void WriteValueAsync(ICopter copter)
        {
            Task.Run(async () =>
            {
                while (_writeValueFlag)
                {
                    if (copter != null && copter.IsAbsolutelyConnected)
                    {
                        if (_newOffsetX != -1000)
                        {
                            await copter?.SetParamAsync("COMPASS_OFS_X", _newOffsetX);
                        }
                        if (_newOffsetY != -1000)
                        {
                            await copter?.SetParamAsync("COMPASS_OFS_Y", _newOffsetY);
                        }
                        if (_newOffsetZ != -1000)
                        {
                            await copter?.SetParamAsync("COMPASS_OFS_Z", _newOffsetZ);
                        }
                        // Deviation is (max - min) / (max + min) x 100, truncated; e.g. max 110
                        // and min 90 gives 10, which passes because the limit is 10 or less.
                        _pre1 = (_tempmagmax1 - _tempmagmin1) / (_tempmagmax1 + _tempmagmin1);
                        DeviationBefore = (int)(_pre1 * 100);
                        _pre2 = (_tempmagmax2 - _tempmagmin2) / (_tempmagmax2 + _tempmagmin2);
                        DeviationAfter = (int)(_pre2 * 100);
                        IsPassed = DeviationAfter <= 10 ? true : false;
                        IsCalculation = false;
                        _writeValueFlag = false;
                        break;
                    }
                    await Task.Delay(100);
                }


            });
        }

        /// <summary>
        /// Same sphere fit on the second compass's samples, without deviation figures; returns
        /// without writing when none were recorded.
        /// </summary>
        private void WriteValue2(ICopter copter)
        {
            double maxX = 0;
            double minX = 0;
            double maxXY = 0;
            double maxYZ = 0;
            double maxZX = 0;
            double X2 = 0;
            double Y2 = 0;
            double Z2 = 0;
            double temp = 0f;
            double OfsX = 0;
            double OfsY = 0;
            double OfsZ = 0;
            double k1 = 0;
            double k2 = 0;
            double k3 = 0;
            double RMX = 0;
            double RMY = 0;
            double RMZ = 0;
            double jz = 0;

            #region 计算基本参数
            if (_datacompass2.Count == 0)
            {
                return;
            }
            var data = _datacompass2.ToArray();
            int cnt = data.Length;
            minX = maxX = Math.Sqrt(Math.Pow((double)data[0].xmag, 2) + Math.Pow((double)data[0].ymag, 2) + Math.Pow((double)data[0].zmag, 2));
            foreach (var item in data)
            {
                double currentMagValue = Math.Sqrt(Math.Pow((double)item.xmag, 2) + Math.Pow((double)item.ymag, 2) + Math.Pow((double)item.zmag, 2));
                if (currentMagValue < minX)
                {
                    minX = currentMagValue;
                }
                if (currentMagValue > maxX)
                {
                    maxX = currentMagValue;
                }

                X2 += Math.Pow((double)item.xmag, 2);
                Y2 += Math.Pow((double)item.ymag, 2);
                Z2 += Math.Pow((double)item.zmag, 2);
                maxXY += item.xmag * item.ymag;
                maxYZ += item.xmag * item.zmag;
                maxZX += item.ymag * item.zmag;
                OfsX += item.xmag;
                OfsY += item.ymag;
                OfsZ += item.zmag;
                temp = item.xmag * item.xmag + item.ymag * item.ymag + item.zmag * item.zmag;
                RMX += item.xmag * temp;
                RMY += item.ymag * temp;
                RMZ += item.zmag * temp;
                jz = jz + (-temp);
            }
            #endregion


            #region 矩阵求解
            double[,] juzhen1 = MatrixUtil2.InverseMatrix(new double[,]{
                                          {X2,maxXY,maxYZ,-OfsX},
                                          {maxXY,Y2,maxZX,-OfsY},
                                          {maxYZ,maxZX,Z2,-OfsZ},
                                          {-OfsX,-OfsY,-OfsZ,cnt}},4);

            k1 = (RMX * juzhen1[0, 0] + RMY * juzhen1[0, 1] + RMZ * juzhen1[0, 2] + jz * juzhen1[0, 3]) / 2;
            k2 = (RMX * juzhen1[1, 0] + RMY * juzhen1[1, 1] + RMZ * juzhen1[1, 2] + jz * juzhen1[1, 3]) / 2;
            k3 = (RMX * juzhen1[2, 0] + RMY * juzhen1[2, 1] + RMZ * juzhen1[2, 2] + jz * juzhen1[2, 3]) / 2;
            #endregion

            // The caller runs this only when all three COMPASS_OFS2 values were read, so each
            // subtraction starts from a real offset.
            _newOffset2X = (float)(COMPASS_OFS2_X - k1);
            _newOffset2Y = (float)(COMPASS_OFS2_Y - k2);
            _newOffset2Z = (float)(COMPASS_OFS2_Z - k3);
            _writeValueFlag2 = true;
            WriteValue2Async(copter);
        }

        /// <summary>
        /// Polls every 100 ms until connected like WriteValueAsync, but as async void on the
        /// caller's context, then writes the second compass's offsets.
        /// </summary>
        private async void WriteValue2Async(ICopter copter)
        {
            while (_writeValueFlag2)
            {
                if (copter != null && copter.IsAbsolutelyConnected)
                {
                    if (COMPASS_OFS2_X != -1000)
                    {
                        await copter?.SetParamAsync("COMPASS_OFS2_X", _newOffset2X);
                    }
                    if (COMPASS_OFS2_Y != -1000)
                    {
                        await copter?.SetParamAsync("COMPASS_OFS2_Y", _newOffset2Y);
                    }
                    if (COMPASS_OFS2_Z != -1000)
                    {
                        await copter?.SetParamAsync("COMPASS_OFS2_Z", _newOffset2Z);
                    }
                    _writeValueFlag2 = false;
                    break;
                }
                await Task.Delay(100);
            }

        }

        /// <summary>
        /// Level when the normalised z acceleration lies between -1.1 and -0.9, i.e. gravity mostly
        /// along negative z; e.g. (0, 0, -9.8) gives -1. All-zero acceleration gives NaN, which
        /// fails both comparisons.
        /// </summary>
        private bool CheckIfIsHorizontal(CompassBean data)
        {
            var temp = data.zacc / Math.Sqrt(data.zacc * data.zacc + data.xacc * data.xacc + data.yacc * data.yacc);
            return temp > -1.1 && temp < -0.9;
        }

        /// <summary>
        /// On its side when gravity lies mostly along negative x, using the same normalisation and
        /// bounds.
        /// </summary>
        private bool CheckIfIsVertical(CompassBean data)
        {
            var temp = data.xacc / Math.Sqrt(data.zacc * data.zacc + data.xacc * data.xacc + data.yacc * data.yacc);
            return temp > -1.1 && temp < -0.9;
        }

        /// <summary>
        /// Second-compass samples are stored on every event during Step2 or Step3, with no change
        /// filter and no ring update.
        /// </summary>
        private void Copter_ScaleImu2Received(object sender, EventArgs e)
        {
            if (Step == CompassCalibrationStepState.Step2 || Step == CompassCalibrationStepState.Step3)
            {
                var copter = sender as ICopter;
                CompassBean data = new CompassBean(copter.AccX2, copter.AccY2, copter.AccZ2, copter.MagX2, copter.MagY2, copter.MagZ2);
                _datacompass2.Add(data);
            }

        }

        /// <summary>
        /// Drops readings within 2 of the last stored one on every axis, so holding still does not
        /// push the count toward the 400-sample stop.
        /// </summary>
        private void Copter_SensorDataReceived(object sender, EventArgs e)
        {
            if (Step == CompassCalibrationStepState.Step2 || Step == CompassCalibrationStepState.Step3)
            {
                var copter = sender as ICopter;
                CompassBean data = new CompassBean(copter.AccX, copter.AccY, copter.AccZ, copter.MagX, copter.MagY, copter.MagZ);
                if (_lastCompassValue == null || Math.Abs(_lastCompassValue.xmag - data.xmag) > 2 || Math.Abs(_lastCompassValue.ymag - data.ymag) > 2 || Math.Abs(_lastCompassValue.zmag - data.zmag) > 2)
                {
                    _lastCompassValue = data;
                    _datacompass1.Add(data);
                    DrawCompassData(data, copter);
                }
            }
        }

        /// <summary>
        /// Captures the first offsets reported in each run; later events leave them unchanged until
        /// StartCalibrate resets the sentinels.
        /// </summary>
        private void Copter_SensorOffsetsReceived(object sender, EventArgs e)
        {
            if (Step == CompassCalibrationStepState.Step2 || Step == CompassCalibrationStepState.Step3)
            {
                var copter = sender as ICopter;
                if (_firstDataOfsX == -1000)
                {
                    _firstDataOfsX = copter.MagOftX;
                }
                if (_firstDataOfsY == -1000)
                {
                    _firstDataOfsY = copter.MagOftY;
                }
                if (_firstDataOfsZ == -1000)
                {
                    _firstDataOfsZ = copter.MagOftZ;
                }
            }
        }
    }
}
