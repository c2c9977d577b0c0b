namespace PrireRa.IndustryToolDesktop.Onvif {
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/schema")]
    public class PTZSpeed : object, System.ComponentModel.INotifyPropertyChanged {
        
        private Vector2D panTiltField;
        
        private Vector1D zoomField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Vector2D PanTilt {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.panTiltField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.panTiltField = value;
                this.RaisePropertyChanged(nameof(PanTilt));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public Vector1D Zoom {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.zoomField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.zoomField = value;
                this.RaisePropertyChanged(nameof(Zoom));
            }
        }
        
        [method: MethodImpl(MethodImplOptions.NoInlining)]
        public event PropertyChangedEventHandler PropertyChanged;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
