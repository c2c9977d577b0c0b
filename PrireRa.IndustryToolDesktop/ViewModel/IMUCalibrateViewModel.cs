/*
 * Drives a six-sided IMU calibration wizard for the selected copter. ViewLoaded resets the wizard
 * to step 0 and asks an EHCopter to start that step. DoNextStepCommand advances the step counter
 * up to 6 and requests each further step, keeping Next disabled until the copter reports back.
 * Copter_GotLogData is attached through the SelectedCopter setter and reads the copter's status
 * text to set the current step, re-enable Next, or show a success or failure result. A FakeCopter
 * skips the device calls and enables Next directly, and CloseCommand clears SelectedCopter, which
 * detaches the handler.
 */
using PrireRa.Copters;
using GalaSoft.MvvmLight;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class IMUCalibrateViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private bool _IsShowedResultView;
        /// <summary>
        /// Current calibration step, from 0 to 6; both the commands and the status-text handler
        /// write it.
        /// </summary>
        private int _Step;
        private PrireRa.Copters.ICopter _SelectedCopter;
        private bool _IsResultSuccess;
        private bool _IsNextButtonEnabled;
        private bool _IsShowedNextStepView;
        private ICommand _ViewLoaded;
        private ICommand _DoNextStepCommand;
        private ICommand _CloseCommand;
        private ICommand _RetryCommand;

        /// <summary>
        /// The GotLogData subscription moves from the old copter to the new one only when Set
        /// reports a real change, so assigning the same copter twice does not subscribe it twice;
        /// assigning null just detaches it.
        /// </summary>
        public PrireRa.Copters.ICopter SelectedCopter
        {
            get { return _SelectedCopter; }
            set
            {
                var old = this._SelectedCopter;
                if (base.Set(() => this.SelectedCopter, ref this._SelectedCopter, value))
                {
                    if (old != null)
                    {
                        ((PrireRa.Copters.ICopterEvents)old).GotLogData -= new System.EventHandler(this.Copter_GotLogData);
                    }
                    if (this._SelectedCopter != null)
                    {
                        ((PrireRa.Copters.ICopterEvents)this._SelectedCopter).GotLogData += new System.EventHandler(this.Copter_GotLogData);
                    }
                }
            }
        }

        public int Step
        {
            get { return _Step; }
            set { base.Set(() => this.Step, ref this._Step, value); }
        }

        public bool IsShowedResultView
        {
            get { return _IsShowedResultView; }
            set { base.Set(() => this.IsShowedResultView, ref this._IsShowedResultView, value); }
        }

        public bool IsResultSuccess
        {
            get { return _IsResultSuccess; }
            set { base.Set(() => this.IsResultSuccess, ref this._IsResultSuccess, value); }
        }

        public bool IsNextButtonEnabled
        {
            get { return _IsNextButtonEnabled; }
            set { base.Set(() => this.IsNextButtonEnabled, ref this._IsNextButtonEnabled, value); }
        }

        public bool IsShowedNextStepView
        {
            get { return _IsShowedNextStepView; }
            set { base.Set(() => this.IsShowedNextStepView, ref this._IsShowedNextStepView, value); }
        }

        public ICommand ViewLoaded
        { get { return _ViewLoaded ?? (_ViewLoaded = new GalaSoft.MvvmLight.Command.RelayCommand( async() =>
            {
                // Every wizard flag is reset before the device is contacted, so RetryCommand can
                // reuse this command to start over.
                this.Step = 0;
                this.IsShowedNextStepView = true;
                this.IsShowedResultView = false;
                this.IsResultSuccess = false;
                this.IsNextButtonEnabled = false;
                var copter = this.SelectedCopter as PrireRa.Copters.EHCopter;
                if (copter != null)
                {
                    // Next stays disabled here and is re-enabled only when Copter_GotLogData sees
                    // a step status text from the copter.
                    await copter.DoSixSidedCalibrationAsync(this.Step).ConfigureAwait(false);
                }
                else if (this.SelectedCopter is PrireRa.Copters.FakeCopter)
                {
                    // A FakeCopter sends no log data, so Next is enabled at once; with no copter
                    // selected, neither branch runs and Next stays disabled.
                    this.IsNextButtonEnabled = true;
                }
            })); } }

        public ICommand DoNextStepCommand
        { get { return _DoNextStepCommand ?? (_DoNextStepCommand = new GalaSoft.MvvmLight.Command.RelayCommand( async() =>
            {
                // For example, from Step 5 a click sets Step to 6, requests step 6 and hides the
                // next-step view; a further click at Step 6 only shows the result view.
                if (this.Step < 6)
                {
                    this.Step++;
                    var copter = this.SelectedCopter as PrireRa.Copters.EHCopter;
                    if (copter != null)
                    {
                        // Disabled before awaiting so the user cannot advance again until the
                        // copter reports its next status.
                        this.IsNextButtonEnabled = false;
                        await copter.DoSixSidedCalibrationAsync(this.Step).ConfigureAwait(false);
                    }
                    else if (this.SelectedCopter is PrireRa.Copters.FakeCopter)
                    {
                        this.IsNextButtonEnabled = true;
                        this.IsResultSuccess = true;
                        // For a FakeCopter the result view appears, marked successful, once the
                        // count reaches 6.
                        this.IsShowedResultView = this.Step >= 6;
                    }
                    this.IsShowedNextStepView = this.Step < 6;
                }
                else
                {
                    this.IsShowedResultView = true;
                }
            })); } }

        public ICommand CloseCommand
        { get { return _CloseCommand ?? (_CloseCommand = new GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.UIElement>( (e) =>
            {
                // Without an element there is no window to close, and the copter stays selected.
                if (e != null)
                {
                    System.Windows.Window window = System.Windows.Window.GetWindow(e);
                    window?.Close();
                    // Clearing the copter through the property detaches the GotLogData handler.
                    this.SelectedCopter = null;
                }
            })); } }

        public ICommand RetryCommand
        { get { return _RetryCommand ?? (_RetryCommand = new GalaSoft.MvvmLight.Command.RelayCommand( () =>
            {
                // Repeats the same reset and step-0 request as when the view first loads.
                this.ViewLoaded.Execute(null);
            })); } }

        /// <summary>
        /// Compares the status text exactly; unlisted text, or a sender that is not an EHCopter,
        /// leaves the state unchanged. Step texts set Step and enable Next, and the two final texts
        /// set the result and show the result view.
        /// </summary>
        private void Copter_GotLogData(object sender, System.EventArgs e)
        {
            var copter = sender as PrireRa.Copters.EHCopter;
            if (copter != null)
            {
                switch (copter.StatusText)
                {
                    case "STEP0: PLACE STILL WITH LEVEL PLANE":
                        this.Step = 0;
                        this.IsNextButtonEnabled = true;
                        break;
                    case "STEP1: PLACE STILL WITH UPSIDE DOWN":
                        this.Step = 1;
                        this.IsNextButtonEnabled = true;
                        break;
                    case "STEP2: PLACE STILL WITH AADVANCE SIDEWAYS":
                        this.Step = 2;
                        this.IsNextButtonEnabled = true;
                        break;
                    case "STEP3: PLACE STILL WITH NOSE UP":
                        this.Step = 3;
                        this.IsNextButtonEnabled = true;
                        break;
                    case "STEP4: PLACE STILL WITH NOSE DOWN":
                        this.Step = 4;
                        this.IsNextButtonEnabled = true;
                        break;
                    case "STEP5: PLACE STILL WITH RIGHT SIDE UP":
                        this.Step = 5;
                        this.IsNextButtonEnabled = true;
                        break;
                    case "Calibration successfull!":
                        this.IsResultSuccess = true;
                        this.IsShowedResultView = true;
                        break;
                    case "Calibration failed!":
                        this.IsResultSuccess = false;
                        this.IsShowedResultView = true;
                        break;
                    default:
                        break;
                }
            }
        }

        public IMUCalibrateViewModel()
        {
        }
    }
}
