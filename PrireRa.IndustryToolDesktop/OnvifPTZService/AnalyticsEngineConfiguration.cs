using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using PrireRa.IndustryToolDesktop.Onvif;

namespace PrireRa.IndustryToolDesktop.OnvifPTZService
{
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    [GeneratedCode("System.Xml", "4.7.3056.0")]
    public class AnalyticsEngineConfiguration : INotifyPropertyChanged
    {
        private Config[] analyticsModuleField;

        private AnalyticsEngineConfigurationExtension extensionField;

        private XmlAttribute[] anyAttrField;

        [XmlElement("AnalyticsModule", Order = 0)]
        public Config[] AnalyticsModule
        {
            get
            {
                return analyticsModuleField;
            }
            set
            {
                analyticsModuleField = value;
                RaisePropertyChanged("AnalyticsModule");
            }
        }

        [XmlElement(Order = 1)]
        public AnalyticsEngineConfigurationExtension Extension
        {
            get
            {
                return extensionField;
            }
            set
            {
                extensionField = value;
                RaisePropertyChanged("Extension");
            }
        }

        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr
        {
            get
            {
                return anyAttrField;
            }
            set
            {
                anyAttrField = value;
                RaisePropertyChanged("AnyAttr");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged((object)this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [GeneratedCode("System.Xml", "4.7.3056.0")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class AnalyticsEngineConfigurationExtension : INotifyPropertyChanged
    {
        private XmlElement[] anyField;

        [XmlAnyElement(Order = 0)]
        public XmlElement[] Any
        {
            get
            {
                return anyField;
            }
            set
            {
                anyField = value;
                RaisePropertyChanged("Any");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged((object)this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [Serializable]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Xml", "4.7.3056.0")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class RuleEngineConfiguration : INotifyPropertyChanged
    {
        private Config[] ruleField;

        private RuleEngineConfigurationExtension extensionField;

        private XmlAttribute[] anyAttrField;

        [XmlElement("Rule", Order = 0)]
        public Config[] Rule
        {
            get
            {
                return ruleField;
            }
            set
            {
                ruleField = value;
                RaisePropertyChanged("Rule");
            }
        }

        [XmlElement(Order = 1)]
        public RuleEngineConfigurationExtension Extension
        {
            get
            {
                return extensionField;
            }
            set
            {
                extensionField = value;
                RaisePropertyChanged("Extension");
            }
        }

        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr
        {
            get
            {
                return anyAttrField;
            }
            set
            {
                anyAttrField = value;
                RaisePropertyChanged("AnyAttr");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged((object)this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Xml", "4.7.3056.0")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    [DesignerCategory("code")]
    public class RuleEngineConfigurationExtension : INotifyPropertyChanged
    {
        private XmlElement[] anyField;

        [XmlAnyElement(Order = 0)]
        public XmlElement[] Any
        {
            get
            {
                return anyField;
            }
            set
            {
                anyField = value;
                RaisePropertyChanged("Any");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged((object)this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    [GeneratedCode("System.Xml", "4.7.3056.0")]
    [DesignerCategory("code")]
    [XmlInclude(typeof(VideoEncoder2Configuration))]
    [XmlInclude(typeof(AudioSourceConfiguration))]
    [XmlInclude(typeof(VideoEncoderConfiguration))]
    [XmlInclude(typeof(VideoSourceConfiguration))]
    [XmlInclude(typeof(PTZConfiguration))]
    [XmlInclude(typeof(AudioDecoderConfiguration))]
    [XmlInclude(typeof(AnalyticsEngine))]
    [XmlInclude(typeof(AnalyticsEngineControl))]
    [XmlInclude(typeof(AnalyticsEngineInput))]
    [XmlInclude(typeof(AudioOutputConfiguration))]
    [XmlInclude(typeof(AudioEncoder2Configuration))]
    [XmlInclude(typeof(AudioEncoderConfiguration))]
    [XmlInclude(typeof(VideoAnalyticsConfiguration))]
    [XmlInclude(typeof(VideoOutputConfiguration))]
    [XmlInclude(typeof(MetadataConfiguration))]
    public class ConfigurationEntity : INotifyPropertyChanged
    {
        private string nameField;

        private int useCountField;

        private string tokenField;

        [XmlElement(Order = 0)]
        public string Name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
                RaisePropertyChanged("Name");
            }
        }

        [XmlElement(Order = 1)]
        public int UseCount
        {
            get
            {
                return useCountField;
            }
            set
            {
                useCountField = value;
                RaisePropertyChanged("UseCount");
            }
        }

        [XmlAttribute]
        public string token
        {
            get
            {
                return tokenField;
            }
            set
            {
                tokenField = value;
                RaisePropertyChanged("token");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged((object)this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    [GeneratedCode("System.Xml", "4.7.3056.0")]
    public class AnalyticsEngineControl : ConfigurationEntity
    {
        private string engineTokenField;

        private string engineConfigTokenField;

        private string[] inputTokenField;

        private string[] receiverTokenField;

        private MulticastConfiguration multicastField;

        private Config subscriptionField;

        private ModeOfOperation modeField;

        private XmlElement[] anyField;

        private XmlAttribute[] anyAttrField;

        [XmlElement(Order = 0)]
        public string EngineToken
        {
            get
            {
                return engineTokenField;
            }
            set
            {
                engineTokenField = value;
                RaisePropertyChanged("EngineToken");
            }
        }

        [XmlElement(Order = 1)]
        public string EngineConfigToken
        {
            get
            {
                return engineConfigTokenField;
            }
            set
            {
                engineConfigTokenField = value;
                RaisePropertyChanged("EngineConfigToken");
            }
        }

        [XmlElement("InputToken", Order = 2)]
        public string[] InputToken
        {
            get
            {
                return inputTokenField;
            }
            set
            {
                inputTokenField = value;
                RaisePropertyChanged("InputToken");
            }
        }

        [XmlElement("ReceiverToken", Order = 3)]
        public string[] ReceiverToken
        {
            get
            {
                return receiverTokenField;
            }
            set
            {
                receiverTokenField = value;
                RaisePropertyChanged("ReceiverToken");
            }
        }

        [XmlElement(Order = 4)]
        public MulticastConfiguration Multicast
        {
            get
            {
                return multicastField;
            }
            set
            {
                multicastField = value;
                RaisePropertyChanged("Multicast");
            }
        }

        [XmlElement(Order = 5)]
        public Config Subscription
        {
            get
            {
                return subscriptionField;
            }
            set
            {
                subscriptionField = value;
                RaisePropertyChanged("Subscription");
            }
        }

        [XmlElement(Order = 6)]
        public ModeOfOperation Mode
        {
            get
            {
                return modeField;
            }
            set
            {
                modeField = value;
                RaisePropertyChanged("Mode");
            }
        }

        [XmlAnyElement(Order = 7)]
        public XmlElement[] Any
        {
            get
            {
                return anyField;
            }
            set
            {
                anyField = value;
                RaisePropertyChanged("Any");
            }
        }

        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr
        {
            get
            {
                return anyAttrField;
            }
            set
            {
                anyAttrField = value;
                RaisePropertyChanged("AnyAttr");
            }
        }
    }
}
