namespace PrireRa.IndustryToolDesktop.Onvif {
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/schema")]
    public class PanTiltLimits : object, System.ComponentModel.INotifyPropertyChanged {
        
        private Space2DDescription rangeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Space2DDescription Range {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.rangeField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.rangeField = value;
                this.RaisePropertyChanged(nameof(Range));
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
