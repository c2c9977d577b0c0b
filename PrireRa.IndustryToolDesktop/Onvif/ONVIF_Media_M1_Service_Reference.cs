using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Serialization;
using PrireRa.IndustryToolDesktop.OnvifPTZService;

namespace PrireRa.IndustryToolDesktop.Onvif
{
[GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlIncludeAttribute(typeof(Mpeg4Options2))]
[XmlTypeAttribute(Namespace = "http://www.onvif.org/ver10/schema")]
public class Mpeg4Options : object, INotifyPropertyChanged
{
    
    private VideoResolution[] resolutionsAvailableField;
    
    private IntRange govLengthRangeField;
    
    private IntRange frameRateRangeField;
    
    private IntRange encodingIntervalRangeField;
    
    private Mpeg4Profile[] mpeg4ProfilesSupportedField;
    
    [XmlElementAttribute("ResolutionsAvailable", Order=0)]
    public VideoResolution[] ResolutionsAvailable
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.resolutionsAvailableField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.resolutionsAvailableField = value;
            this.RaisePropertyChanged("ResolutionsAvailable");
        }
    }
    
    [XmlElementAttribute(Order=1)]
    public IntRange GovLengthRange
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.govLengthRangeField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.govLengthRangeField = value;
            this.RaisePropertyChanged("GovLengthRange");
        }
    }
    
    [XmlElementAttribute(Order=2)]
    public IntRange FrameRateRange
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.frameRateRangeField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.frameRateRangeField = value;
            this.RaisePropertyChanged("FrameRateRange");
        }
    }
    
    [XmlElementAttribute(Order=3)]
    public IntRange EncodingIntervalRange
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.encodingIntervalRangeField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.encodingIntervalRangeField = value;
            this.RaisePropertyChanged("EncodingIntervalRange");
        }
    }
    
    [XmlElementAttribute("Mpeg4ProfilesSupported", Order=4)]
    public Mpeg4Profile[] Mpeg4ProfilesSupported
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.mpeg4ProfilesSupportedField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.mpeg4ProfilesSupportedField = value;
            this.RaisePropertyChanged("Mpeg4ProfilesSupported");
        }
    }
    
    public event PropertyChangedEventHandler PropertyChanged;
    
    [DebuggerStepThrough()]
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void RaisePropertyChanged(string propertyName)
    {
        PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
        if ((propertyChanged != null))
        {
            propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}

[GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlTypeAttribute(Namespace = "http://www.onvif.org/ver10/schema")]
public class H264Options2 : H264Options
{
    
    private IntRange bitrateRangeField;
    
    private System.Xml.XmlElement[] anyField;
    
    private System.Xml.XmlAttribute[] anyAttrField;
    
    [XmlElementAttribute(Order=0)]
    public IntRange BitrateRange
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.bitrateRangeField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.bitrateRangeField = value;
            this.RaisePropertyChanged("BitrateRange");
        }
    }
    
    [XmlAnyElementAttribute(Order=1)]
    public System.Xml.XmlElement[] Any
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.anyField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.anyField = value;
            this.RaisePropertyChanged("Any");
        }
    }
    
    [XmlAnyAttributeAttribute()]
    public System.Xml.XmlAttribute[] AnyAttr
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.anyAttrField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.anyAttrField = value;
            this.RaisePropertyChanged("AnyAttr");
        }
    }
}

[GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlIncludeAttribute(typeof(H264Options2))]
[XmlTypeAttribute(Namespace = "http://www.onvif.org/ver10/schema")]
public class H264Options : object, INotifyPropertyChanged
{
    
    private VideoResolution[] resolutionsAvailableField;
    
    private IntRange govLengthRangeField;
    
    private IntRange frameRateRangeField;
    
    private IntRange encodingIntervalRangeField;
    
    private H264Profile[] h264ProfilesSupportedField;
    
    [XmlElementAttribute("ResolutionsAvailable", Order=0)]
    public VideoResolution[] ResolutionsAvailable
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.resolutionsAvailableField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.resolutionsAvailableField = value;
            this.RaisePropertyChanged("ResolutionsAvailable");
        }
    }
    
    [XmlElementAttribute(Order=1)]
    public IntRange GovLengthRange
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.govLengthRangeField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.govLengthRangeField = value;
            this.RaisePropertyChanged("GovLengthRange");
        }
    }
    
    [XmlElementAttribute(Order=2)]
    public IntRange FrameRateRange
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.frameRateRangeField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.frameRateRangeField = value;
            this.RaisePropertyChanged("FrameRateRange");
        }
    }
    
    [XmlElementAttribute(Order=3)]
    public IntRange EncodingIntervalRange
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.encodingIntervalRangeField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.encodingIntervalRangeField = value;
            this.RaisePropertyChanged("EncodingIntervalRange");
        }
    }
    
    [XmlElementAttribute("H264ProfilesSupported", Order=4)]
    public H264Profile[] H264ProfilesSupported
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.h264ProfilesSupportedField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.h264ProfilesSupportedField = value;
            this.RaisePropertyChanged("H264ProfilesSupported");
        }
    }
    
    public event PropertyChangedEventHandler PropertyChanged;
    
    [DebuggerStepThrough()]
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void RaisePropertyChanged(string propertyName)
    {
        PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
        if ((propertyChanged != null))
        {
            propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}

[GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlTypeAttribute(Namespace = "http://www.onvif.org/ver10/schema")]
public class VideoEncoderConfigurationOptions : object, INotifyPropertyChanged
{
    
    private IntRange qualityRangeField;
    
    private JpegOptions jPEGField;
    
    private Mpeg4Options mPEG4Field;
    
    private H264Options h264Field;
    
    private VideoEncoderOptionsExtension extensionField;
    
    private System.Xml.XmlAttribute[] anyAttrField;
    
    [XmlElementAttribute(Order=0)]
    public IntRange QualityRange
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.qualityRangeField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.qualityRangeField = value;
            this.RaisePropertyChanged("QualityRange");
        }
    }
    
    [XmlElementAttribute(Order=1)]
    public JpegOptions JPEG
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.jPEGField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.jPEGField = value;
            this.RaisePropertyChanged("JPEG");
        }
    }
    
    [XmlElementAttribute(Order=2)]
    public Mpeg4Options MPEG4
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.mPEG4Field;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.mPEG4Field = value;
            this.RaisePropertyChanged("MPEG4");
        }
    }
    
    [XmlElementAttribute(Order=3)]
    public H264Options H264
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.h264Field;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.h264Field = value;
            this.RaisePropertyChanged("H264");
        }
    }
    
    [XmlElementAttribute(Order=4)]
    public VideoEncoderOptionsExtension Extension
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.extensionField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.extensionField = value;
            this.RaisePropertyChanged("Extension");
        }
    }
    
    [XmlAnyAttributeAttribute()]
    public System.Xml.XmlAttribute[] AnyAttr
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.anyAttrField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.anyAttrField = value;
            this.RaisePropertyChanged("AnyAttr");
        }
    }
    
    public event PropertyChangedEventHandler PropertyChanged;
    
    [DebuggerStepThrough()]
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void RaisePropertyChanged(string propertyName)
    {
        PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
        if ((propertyChanged != null))
        {
            propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}

[GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlTypeAttribute(Namespace = "http://www.onvif.org/ver10/schema")]
public class VideoSourceConfigurationOptionsExtension2 : object, INotifyPropertyChanged
{
    
    private SceneOrientationMode[] sceneOrientationModeField;
    
    private System.Xml.XmlElement[] anyField;
    
    [XmlElementAttribute("SceneOrientationMode", Order=0)]
    public SceneOrientationMode[] SceneOrientationMode
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.sceneOrientationModeField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.sceneOrientationModeField = value;
            this.RaisePropertyChanged("SceneOrientationMode");
        }
    }
    
    [XmlAnyElementAttribute(Namespace="http://www.onvif.org/ver10/schema", Order=1)]
    public System.Xml.XmlElement[] Any
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.anyField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.anyField = value;
            this.RaisePropertyChanged("Any");
        }
    }
    
    public event PropertyChangedEventHandler PropertyChanged;
    
    [DebuggerStepThrough()]
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void RaisePropertyChanged(string propertyName)
    {
        PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
        if ((propertyChanged != null))
        {
            propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}

[GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlTypeAttribute(Namespace = "http://www.onvif.org/ver10/schema")]
public class RotateOptionsExtension : object, INotifyPropertyChanged
{
    
    private System.Xml.XmlElement[] anyField;
    
    [XmlAnyElementAttribute(Namespace="http://www.onvif.org/ver10/schema", Order=0)]
    public System.Xml.XmlElement[] Any
    {
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.anyField;
        }
        [DebuggerStepThrough()]
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.anyField = value;
            this.RaisePropertyChanged("Any");
        }
    }
    
    public event PropertyChangedEventHandler PropertyChanged;
    
    [DebuggerStepThrough()]
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void RaisePropertyChanged(string propertyName)
    {
        PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
        if ((propertyChanged != null))
        {
            propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
}
