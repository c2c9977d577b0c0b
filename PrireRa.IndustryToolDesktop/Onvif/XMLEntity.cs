using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml;
using System.CodeDom.Compiler;
using System.Diagnostics;
using PrireRa.IndustryToolDesktop.OnvifPTZService;

namespace PrireRa.IndustryToolDesktop.Onvif
{

    [GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "http://www.onvif.org/ver10/schema")]
    public class MetadataInput : object, INotifyPropertyChanged
    {
        private Config[] metadataConfigField;
        private MetadataInputExtension extensionField;
        private XmlAttribute[] anyAttrField;

        [XmlElementAttribute("MetadataConfig", Order = 0)]
        public Config[] MetadataConfig
        {
            get
            {
                return metadataConfigField;
            }
            set
            {
                metadataConfigField = value;
                RaisePropertyChanged("MetadataConfig");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public MetadataInputExtension Extension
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

        [XmlAnyAttributeAttribute()]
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
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "http://www.onvif.org/ver10/schema")]
    public class MetadataInputExtension : object, INotifyPropertyChanged
    {
        private XmlElement[] anyField;

        [XmlAnyElementAttribute(Order = 0)]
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
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "http://www.onvif.org/ver10/schema")]
    public class AnalyticsEngine : ConfigurationEntity
    {
        private AnalyticsDeviceEngineConfiguration analyticsEngineConfigurationField;
        private XmlElement[] anyField;
        private XmlAttribute[] anyAttrField;

        [XmlElementAttribute(Order = 0)]
        public AnalyticsDeviceEngineConfiguration AnalyticsEngineConfiguration
        {
            get
            {
                return analyticsEngineConfigurationField;
            }
            set
            {
                analyticsEngineConfigurationField = value;
                RaisePropertyChanged("AnalyticsEngineConfiguration");
            }
        }

        [XmlAnyElementAttribute(Order = 1)]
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

        [XmlAnyAttributeAttribute()]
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

    [GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "http://www.onvif.org/ver10/schema")]
    public class AnalyticsDeviceEngineConfiguration : object, INotifyPropertyChanged
    {
        private EngineConfiguration[] engineConfigurationField;
        private AnalyticsDeviceEngineConfigurationExtension extensionField;
        private XmlAttribute[] anyAttrField;

        [XmlElementAttribute("EngineConfiguration", Order = 0)]
        public EngineConfiguration[] EngineConfiguration
        {
            get
            {
                return engineConfigurationField;
            }
            set
            {
                engineConfigurationField = value;
                RaisePropertyChanged("EngineConfiguration");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public AnalyticsDeviceEngineConfigurationExtension Extension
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

        [XmlAnyAttributeAttribute()]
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
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "http://www.onvif.org/ver10/schema")]
    public class EngineConfiguration : object, INotifyPropertyChanged
    {
        private VideoAnalyticsConfiguration videoAnalyticsConfigurationField;
        private AnalyticsEngineInputInfo analyticsEngineInputInfoField;
        private XmlElement[] anyField;
        private XmlAttribute[] anyAttrField;

        [XmlElementAttribute(Order = 0)]
        public VideoAnalyticsConfiguration VideoAnalyticsConfiguration
        {
            get
            {
                return videoAnalyticsConfigurationField;
            }
            set
            {
                videoAnalyticsConfigurationField = value;
                RaisePropertyChanged("VideoAnalyticsConfiguration");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public AnalyticsEngineInputInfo AnalyticsEngineInputInfo
        {
            get
            {
                return analyticsEngineInputInfoField;
            }
            set
            {
                analyticsEngineInputInfoField = value;
                RaisePropertyChanged("AnalyticsEngineInputInfo");
            }
        }

        [XmlAnyElementAttribute(Order = 2)]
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

        [XmlAnyAttributeAttribute()]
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
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "http://www.onvif.org/ver10/schema")]
    public class VideoAnalyticsConfiguration : ConfigurationEntity
    {
        private AnalyticsEngineConfiguration analyticsEngineConfigurationField;
        private RuleEngineConfiguration ruleEngineConfigurationField;
        private XmlElement[] anyField;
        private XmlAttribute[] anyAttrField;

        [XmlElementAttribute(Order = 0)]
        public AnalyticsEngineConfiguration AnalyticsEngineConfiguration
        {
            get
            {
                return analyticsEngineConfigurationField;
            }
            set
            {
                analyticsEngineConfigurationField = value;
                RaisePropertyChanged("AnalyticsEngineConfiguration");
            }
        }

        [XmlElementAttribute(Order = 1)]
        public RuleEngineConfiguration RuleEngineConfiguration
        {
            get
            {
                return ruleEngineConfigurationField;
            }
            set
            {
                ruleEngineConfigurationField = value;
                RaisePropertyChanged("RuleEngineConfiguration");
            }
        }

        [XmlAnyElementAttribute(Order = 2)]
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

        [XmlAnyAttributeAttribute()]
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

    [GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(Namespace = "http://www.onvif.org/ver10/schema")]
    public class AnalyticsEngineConfiguration : object, INotifyPropertyChanged
    {
        private Config[] analyticsModuleField;
        private AnalyticsEngineConfigurationExtension extensionField;
        private XmlAttribute[] anyAttrField;

        [XmlElementAttribute("AnalyticsModule", Order = 0)]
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

        [XmlElementAttribute(Order = 1)]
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

        [XmlAnyAttributeAttribute()]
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
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
