/*
 * Supplies the main window with two localized display strings: the authorization level label and
 * the entry assembly's version. The label follows SoftwareRegisterHelper.LevelType. It is set once
 * in the constructor and again whenever a LevelTypeChangedMvvmMsg arrives through the default
 * messenger.
 */
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    using PrireRa.IndustryToolDesktop.Helpers;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Messaging;
    using System;
    using System.Runtime.CompilerServices;

    public class MainViewModel : ViewModelBase
    {
        private string _AuthorizationLevel;
        private string _Version;

        public MainViewModel()
        {
            // Default label in case the level lookup below does not change it.
            this._AuthorizationLevel = App.LangMgr.GetResource("1001-0006-authorization-level-normal-user-tip");
            Messenger.Default.Register<LevelTypeChangedMvvmMsg>(this, new Action<LevelTypeChangedMvvmMsg>(this.HandleLevelTypeChanged), false);
            this.Version = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
            // Called with null because the handler ignores its argument and reads the current
            // level itself, so the label is correct from startup.
            this.HandleLevelTypeChanged(null);
        }

        /// <summary>
        /// Removes this instance's registrations from the default messenger.
        /// </summary>
        ~MainViewModel()
        {
            Messenger.Default.Unregister(this);
        }

        private void HandleLevelTypeChanged(LevelTypeChangedMvvmMsg e)
        {
            // Unlimited and Developer both show the unlimited text; every other level shows the
            // normal-user text.
            this.AuthorizationLevel = App.LangMgr.GetResource((SoftwareRegisterHelper.LevelType == PrireRa.SoftwareRegister.Framework.LevelType.Unlimited) || (SoftwareRegisterHelper.LevelType == PrireRa.SoftwareRegister.Framework.LevelType.Developer) ? "1001-0005-authorization-level-unlimited-tip" : "1001-0006-authorization-level-normal-user-tip");
        }

        public string AuthorizationLevel
        {
            [CompilerGenerated]
            get
            {
                return this._AuthorizationLevel;
            }
            [CompilerGenerated]
            set
            {
                base.Set<string>("AuthorizationLevel", ref this._AuthorizationLevel, value, false);
            }
        }

        public string Version
        {
            [CompilerGenerated]
            get
            {
                return this._Version;
            }
            [CompilerGenerated]
            set
            {
                base.Set<string>("Version", ref this._Version, value, false);
            }
        }
    }
}
