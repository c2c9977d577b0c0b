// ONVIF schema types (http://www.onvif.org/ver10/schema) that the generated classes of this namespace name and the
// first commit does not hold, written from their use (property types, XmlInclude): only what is used. The types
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

    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum AudioEncoding { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum H264Profile { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum Mpeg4Profile { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum SceneOrientationMode { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum IPType { }
}
