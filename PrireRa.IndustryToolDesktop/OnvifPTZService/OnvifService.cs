using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;

namespace PrireRa.IndustryToolDesktop.OnvifPTZService
{
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    [GeneratedCode("System.Xml", "4.7.3056.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class DigitalInput : DeviceEntity
    {
        private XmlElement[] anyField;

        private DigitalIdleState idleStateField;

        private bool idleStateFieldSpecified;

        private XmlAttribute[] anyAttrField;

        [XmlAnyElement(Order = 0)]
        public XmlElement[] Any
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return anyField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                anyField = value;
                RaisePropertyChanged("Any");
            }
        }


        [XmlAttribute]
        public DigitalIdleState IdleState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return idleStateField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                idleStateField = value;
                RaisePropertyChanged("IdleState");
            }
        }


        [XmlIgnore]
        public bool IdleStateSpecified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return idleStateFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                idleStateFieldSpecified = value;
                RaisePropertyChanged("IdleStateSpecified");
            }
        }


        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return anyAttrField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                anyAttrField = value;
                RaisePropertyChanged("AnyAttr");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DigitalInput()
        {
        }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    [GeneratedCode("System.Xml", "4.7.3056.0")]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class RelayOutput : DeviceEntity
    {
        private RelayOutputSettings propertiesField;

        private XmlElement[] anyField;

        private XmlAttribute[] anyAttrField;

        [XmlElement(Order = 0)]
        public RelayOutputSettings Properties
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return propertiesField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                propertiesField = value;
                RaisePropertyChanged("Properties");
            }
        }


        [XmlAnyElement(Order = 1)]
        public XmlElement[] Any
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return anyField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                anyField = value;
                RaisePropertyChanged("Any");
            }
        }


        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return anyAttrField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                anyAttrField = value;
                RaisePropertyChanged("AnyAttr");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RelayOutput()
        {
        }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    [GeneratedCode("System.Xml", "4.7.3056.0")]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class NetworkInterface : DeviceEntity
    {
        private bool enabledField;

        private NetworkInterfaceInfo infoField;

        private NetworkInterfaceLink linkField;

        private IPv4NetworkInterface iPv4Field;

        private IPv6NetworkInterface iPv6Field;

        private NetworkInterfaceExtension extensionField;

        private XmlAttribute[] anyAttrField;

        [XmlElement(Order = 0)]
        public bool Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return enabledField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                enabledField = value;
                RaisePropertyChanged("Enabled");
            }
        }


        [XmlElement(Order = 1)]
        public NetworkInterfaceInfo Info
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return infoField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                infoField = value;
                RaisePropertyChanged("Info");
            }
        }


        [XmlElement(Order = 2)]
        public NetworkInterfaceLink Link
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return linkField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                linkField = value;
                RaisePropertyChanged("Link");
            }
        }


        [XmlElement(Order = 3)]
        public IPv4NetworkInterface IPv4
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return iPv4Field;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                iPv4Field = value;
                RaisePropertyChanged("IPv4");
            }
        }


        [XmlElement(Order = 4)]
        public IPv6NetworkInterface IPv6
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return iPv6Field;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                iPv6Field = value;
                RaisePropertyChanged("IPv6");
            }
        }


        [XmlElement(Order = 5)]
        public NetworkInterfaceExtension Extension
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return extensionField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                extensionField = value;
                RaisePropertyChanged("Extension");
            }
        }


        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return anyAttrField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                anyAttrField = value;
                RaisePropertyChanged("AnyAttr");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NetworkInterface()
        {
        }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    [GeneratedCode("System.Xml", "4.7.3056.0")]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class AudioOutput : DeviceEntity
    {
        private XmlElement[] anyField;

        private XmlAttribute[] anyAttrField;

        [XmlAnyElement(Order = 0)]
        public XmlElement[] Any
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return anyField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                anyField = value;
                RaisePropertyChanged("Any");
            }
        }


        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return anyAttrField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                anyAttrField = value;
                RaisePropertyChanged("AnyAttr");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AudioOutput()
        {
        }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    [GeneratedCode("System.Xml", "4.7.3056.0")]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class VideoOutput : DeviceEntity
    {
        private Layout layoutField;

        private VideoResolution resolutionField;

        private float refreshRateField;

        private bool refreshRateFieldSpecified;

        private float aspectRatioField;

        private bool aspectRatioFieldSpecified;

        private VideoOutputExtension extensionField;

        private XmlAttribute[] anyAttrField;

        [XmlElement(Order = 0)]
        public Layout Layout
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return layoutField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                layoutField = value;
                RaisePropertyChanged("Layout");
            }
        }


        [XmlElement(Order = 1)]
        public VideoResolution Resolution
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return resolutionField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                resolutionField = value;
                RaisePropertyChanged("Resolution");
            }
        }


        [XmlElement(Order = 2)]
        public float RefreshRate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return refreshRateField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                refreshRateField = value;
                RaisePropertyChanged("RefreshRate");
            }
        }


        [XmlIgnore]
        public bool RefreshRateSpecified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return refreshRateFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                refreshRateFieldSpecified = value;
                RaisePropertyChanged("RefreshRateSpecified");
            }
        }


        [XmlElement(Order = 3)]
        public float AspectRatio
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return aspectRatioField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                aspectRatioField = value;
                RaisePropertyChanged("AspectRatio");
            }
        }


        [XmlIgnore]
        public bool AspectRatioSpecified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return aspectRatioFieldSpecified;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                aspectRatioFieldSpecified = value;
                RaisePropertyChanged("AspectRatioSpecified");
            }
        }


        [XmlElement(Order = 4)]
        public VideoOutputExtension Extension
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return extensionField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                extensionField = value;
                RaisePropertyChanged("Extension");
            }
        }


        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return anyAttrField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                anyAttrField = value;
                RaisePropertyChanged("AnyAttr");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VideoOutput()
        {
        }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    [GeneratedCode("System.Xml", "4.7.3056.0")]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class AudioSource : DeviceEntity
    {
        private int channelsField;

        private XmlElement[] anyField;

        private XmlAttribute[] anyAttrField;

        [XmlElement(Order = 0)]
        public int Channels
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return channelsField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                channelsField = value;
                RaisePropertyChanged("Channels");
            }
        }


        [XmlAnyElement(Order = 1)]
        public XmlElement[] Any
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return anyField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                anyField = value;
                RaisePropertyChanged("Any");
            }
        }


        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return anyAttrField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                anyAttrField = value;
                RaisePropertyChanged("AnyAttr");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AudioSource()
        {
        }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    [GeneratedCode("System.Xml", "4.7.3056.0")]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    public class VideoSource : DeviceEntity
    {
        private float framerateField;

        private VideoResolution resolutionField;

        private ImagingSettings imagingField;

        private VideoSourceExtension extensionField;

        private XmlAttribute[] anyAttrField;

        [XmlElement(Order = 0)]
        public float Framerate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return framerateField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                framerateField = value;
                RaisePropertyChanged("Framerate");
            }
        }


        [XmlElement(Order = 1)]
        public VideoResolution Resolution
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return resolutionField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                resolutionField = value;
                RaisePropertyChanged("Resolution");
            }
        }


        [XmlElement(Order = 2)]
        public ImagingSettings Imaging
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return imagingField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                imagingField = value;
                RaisePropertyChanged("Imaging");
            }
        }


        [XmlElement(Order = 3)]
        public VideoSourceExtension Extension
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return extensionField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                extensionField = value;
                RaisePropertyChanged("Extension");
            }
        }


        [XmlAnyAttribute]
        public XmlAttribute[] AnyAttr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return anyAttrField;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                anyAttrField = value;
                RaisePropertyChanged("AnyAttr");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VideoSource()
        {
        }
    }

    [MessageContract(WrapperName = "GetNodesResponse", WrapperNamespace = "http://www.onvif.org/ver20/ptz/wsdl", IsWrapped = true)]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class GetNodesResponse
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver20/ptz/wsdl", Order = 0)]
        [XmlElement("PTZNode")]
        public PTZNode[] PTZNode;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GetNodesResponse()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GetNodesResponse(PTZNode[] PTZNode)
        {
            this.PTZNode = PTZNode;
        }
    }

    [MessageContract(WrapperName = "GetPresets", WrapperNamespace = "http://www.onvif.org/ver20/ptz/wsdl", IsWrapped = true)]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class GetPresetsRequest
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver20/ptz/wsdl", Order = 0)]
        public string ProfileToken;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GetPresetsRequest()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GetPresetsRequest(string ProfileToken)
        {
            this.ProfileToken = ProfileToken;
        }
    }
}
