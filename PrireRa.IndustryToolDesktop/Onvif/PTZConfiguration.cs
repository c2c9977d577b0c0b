using PrireRa.IndustryToolDesktop.OnvifPTZService;

namespace PrireRa.IndustryToolDesktop.Onvif {
    using System.Runtime.CompilerServices;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/schema")]
    public class PTZConfiguration : ConfigurationEntity {
        
        private string nodeTokenField;
        
        private string defaultAbsolutePantTiltPositionSpaceField;
        
        private string defaultAbsoluteZoomPositionSpaceField;
        
        private string defaultRelativePanTiltTranslationSpaceField;
        
        private string defaultRelativeZoomTranslationSpaceField;
        
        private string defaultContinuousPanTiltVelocitySpaceField;
        
        private string defaultContinuousZoomVelocitySpaceField;
        
        private PTZSpeed defaultPTZSpeedField;
        
        private string defaultPTZTimeoutField;
        
        private PanTiltLimits panTiltLimitsField;
        
        private ZoomLimits zoomLimitsField;
        
        private PTZConfigurationExtension extensionField;
        
        private int moveRampField;
        
        private bool moveRampFieldSpecified;
        
        private int presetRampField;
        
        private bool presetRampFieldSpecified;
        
        private int presetTourRampField;
        
        private bool presetTourRampFieldSpecified;
        
        private System.Xml.XmlAttribute[] anyAttrField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string NodeToken {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.nodeTokenField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.nodeTokenField = value;
                this.RaisePropertyChanged(nameof(NodeToken));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=1)]
        public string DefaultAbsolutePantTiltPositionSpace {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.defaultAbsolutePantTiltPositionSpaceField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.defaultAbsolutePantTiltPositionSpaceField = value;
                this.RaisePropertyChanged(nameof(DefaultAbsolutePantTiltPositionSpace));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=2)]
        public string DefaultAbsoluteZoomPositionSpace {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.defaultAbsoluteZoomPositionSpaceField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.defaultAbsoluteZoomPositionSpaceField = value;
                this.RaisePropertyChanged(nameof(DefaultAbsoluteZoomPositionSpace));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=3)]
        public string DefaultRelativePanTiltTranslationSpace {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.defaultRelativePanTiltTranslationSpaceField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.defaultRelativePanTiltTranslationSpaceField = value;
                this.RaisePropertyChanged(nameof(DefaultRelativePanTiltTranslationSpace));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=4)]
        public string DefaultRelativeZoomTranslationSpace {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.defaultRelativeZoomTranslationSpaceField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.defaultRelativeZoomTranslationSpaceField = value;
                this.RaisePropertyChanged(nameof(DefaultRelativeZoomTranslationSpace));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=5)]
        public string DefaultContinuousPanTiltVelocitySpace {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.defaultContinuousPanTiltVelocitySpaceField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.defaultContinuousPanTiltVelocitySpaceField = value;
                this.RaisePropertyChanged(nameof(DefaultContinuousPanTiltVelocitySpace));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=6)]
        public string DefaultContinuousZoomVelocitySpace {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.defaultContinuousZoomVelocitySpaceField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.defaultContinuousZoomVelocitySpaceField = value;
                this.RaisePropertyChanged(nameof(DefaultContinuousZoomVelocitySpace));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public PTZSpeed DefaultPTZSpeed {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.defaultPTZSpeedField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.defaultPTZSpeedField = value;
                this.RaisePropertyChanged(nameof(DefaultPTZSpeed));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="duration", Order=8)]
        public string DefaultPTZTimeout {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.defaultPTZTimeoutField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.defaultPTZTimeoutField = value;
                this.RaisePropertyChanged(nameof(DefaultPTZTimeout));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public PanTiltLimits PanTiltLimits {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.panTiltLimitsField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.panTiltLimitsField = value;
                this.RaisePropertyChanged(nameof(PanTiltLimits));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public ZoomLimits ZoomLimits {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.zoomLimitsField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.zoomLimitsField = value;
                this.RaisePropertyChanged(nameof(ZoomLimits));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public PTZConfigurationExtension Extension {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.extensionField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.extensionField = value;
                this.RaisePropertyChanged(nameof(Extension));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int MoveRamp {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.moveRampField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.moveRampField = value;
                this.RaisePropertyChanged(nameof(MoveRamp));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MoveRampSpecified {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.moveRampFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.moveRampFieldSpecified = value;
                this.RaisePropertyChanged(nameof(MoveRampSpecified));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int PresetRamp {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.presetRampField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.presetRampField = value;
                this.RaisePropertyChanged(nameof(PresetRamp));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PresetRampSpecified {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.presetRampFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.presetRampFieldSpecified = value;
                this.RaisePropertyChanged(nameof(PresetRampSpecified));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int PresetTourRamp {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.presetTourRampField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.presetTourRampField = value;
                this.RaisePropertyChanged(nameof(PresetTourRamp));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PresetTourRampSpecified {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.presetTourRampFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.presetTourRampFieldSpecified = value;
                this.RaisePropertyChanged(nameof(PresetTourRampSpecified));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.anyAttrField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.anyAttrField = value;
                this.RaisePropertyChanged(nameof(AnyAttr));
            }
        }
    }
}
