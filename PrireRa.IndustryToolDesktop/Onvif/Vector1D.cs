namespace PrireRa.IndustryToolDesktop.Onvif {
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.onvif.org/ver10/schema")]
    public class Vector1D : object, System.ComponentModel.INotifyPropertyChanged {
        
        private float xField;
        
        private string spaceField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float x {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.xField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.xField = value;
                this.RaisePropertyChanged(nameof(x));
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="anyURI")]
        public string space {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.spaceField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.spaceField = value;
                this.RaisePropertyChanged(nameof(space));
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
