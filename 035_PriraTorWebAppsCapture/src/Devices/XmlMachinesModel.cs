/*
 * XML shape of the device file: a CaptureDevices root holding Device items, each with id, serial,
 * optional name and a type that defaults to "device".
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace PriraTor.WebApps.Capture.Devices;

[DataContract]
public class XmlCaptureDeviceModel
{
    public string? Id { get; set; }
    public string Serial { get; set; }
    public string? Name { get; set; }
    public string Type { get; set; } = "device";
}

[DataContract]
[XmlRoot("CaptureDevices")]
public class XmlCaptureDevicesModel
{
    [DataMember]
    [XmlArrayItem("Device")]
    public List<XmlCaptureDeviceModel> Devices { get; set; } = new();
}
