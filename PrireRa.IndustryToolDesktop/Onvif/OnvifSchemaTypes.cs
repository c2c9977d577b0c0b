// ONVIF schema types (http://www.onvif.org/ver10/schema) that the generated classes of this namespace name and the
// first commit does not hold, written from their use (property types, XmlInclude): only what is used (the enums
// carry their ONVIF schema values, the names XmlSerializer writes and reads). The types
// this namespace shares with OnvifPTZService stand there (OnvifPTZService/OnvifSchemaTypes.cs).
using System;
using System.Xml.Serialization;

namespace PrireRa.IndustryToolDesktop.Onvif
{
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class Mpeg4Options2 : Mpeg4Options { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class IntRange { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class JpegOptions { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class VideoEncoderOptionsExtension { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class VideoResolution2 { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class VideoRateControl2 { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class SourceIdentification { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class Space2DDescription { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class ZoomLimits { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class PTZConfigurationExtension { }

    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum AudioEncoding { G711, G726, AAC }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum H264Profile { Baseline, Main, Extended, High }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum Mpeg4Profile { SP, ASP }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum SceneOrientationMode { MANUAL, AUTO }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum IPType { IPv4, IPv6 }
}
