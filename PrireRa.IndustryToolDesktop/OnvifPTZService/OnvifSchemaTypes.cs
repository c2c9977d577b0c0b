// ONVIF schema types (http://www.onvif.org/ver10/schema) that the generated classes name and the first commit
// does not hold, written from their use (property types, base classes, XmlInclude): only what is used. The enums
// carry the values the ONVIF schema gives them: XmlSerializer writes and reads an enum only by its names.
// The Onvif namespace reaches the ones it shares through a using.
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PrireRa.IndustryToolDesktop.OnvifPTZService
{
    [Serializable]
    [XmlType(Namespace = "http://www.onvif.org/ver10/schema")]
    public class DeviceEntity : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged((object)this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class VideoSourceConfiguration : ConfigurationEntity { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class VideoEncoderConfiguration : ConfigurationEntity { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class AudioOutputConfiguration : ConfigurationEntity { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class MulticastConfiguration { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class VideoResolution { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class ImagingSettings { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class VideoSourceExtension { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class Layout { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class IPv6NetworkInterface { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class NetworkInterfaceExtension { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class PrefixedIPv4Address { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class Rectangle { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class PTZNode { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class PTZPresetTourSpot { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class PTZPresetTourStatusExtension { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class PTZPresetTourStartingCondition { }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public class PTZPresetTourExtension { }

    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum DigitalIdleState { closed, open }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum Duplex { Full, Half }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum RelayMode { Monostable, Bistable }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum RelayIdleState { closed, open }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum ExposureMode { AUTO, MANUAL }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum ExposurePriority { LowNoise, FrameRate }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum BacklightCompensationMode { OFF, ON }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum AutoFocusMode { AUTO, MANUAL }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum ModeOfOperation { Idle, Active, Unknown }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum MoveStatus { IDLE, MOVING, UNKNOWN }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum PTZPresetTourState { Idle, Touring, Paused, Extended }
    [Serializable] [XmlType(Namespace = "http://www.onvif.org/ver10/schema")] public enum PTZPresetTourOperation { Start, Stop, Pause, Extended }
}
