// Stand-in for the Windows Image Acquisition automation library (COM type library "WIA"), which
// exists only on Windows and drives scanner devices. A scanner is not rebuilt: this plain stand-in
// keeps the members that the WIA scanner in 112 calls, and its device manager finds no devices, so
// the scanner lists no scanners and nothing past the device list is reached here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace WIA
{
    public enum WiaDeviceType
    {
        UnspecifiedDeviceType = 0,
        ScannerDeviceType = 1,
        CameraDeviceType = 2,
        VideoDeviceType = 3
    }

    public class Property
    {
        public string Name { get; set; } = string.Empty;
        public int PropertyID { get; set; }
        public object Value { get; set; }
        public int SubTypeMin { get; set; }
        public int SubTypeMax { get; set; }
    }

    public class Properties : IEnumerable
    {
        private readonly List<Property> _properties = new List<Property>();

        public IEnumerator GetEnumerator() => _properties.GetEnumerator();
    }

    public class Item
    {
        public Properties Properties { get; } = new Properties();
        public IEnumerable Formats { get; } = new List<object>();
    }

    /// <summary>The items of a device, numbered from 1 as in COM collections.</summary>
    public class Items
    {
        private readonly List<Item> _items = new List<Item>();

        public Item this[object index] => _items[Convert.ToInt32(index) - 1];
    }

    public class Device
    {
        public Properties Properties { get; } = new Properties();
        public Items Items { get; } = new Items();
    }

    public class DeviceInfo
    {
        public WiaDeviceType Type { get; set; }
        public Properties Properties { get; } = new Properties();

        /// <summary>There is no device to connect to.</summary>
        public Device Connect() => throw new InvalidOperationException("No WIA device is present.");
    }

    public class DeviceInfos : IEnumerable
    {
        public IEnumerator GetEnumerator() => Array.Empty<DeviceInfo>().GetEnumerator();
    }

    public class DeviceManager
    {
        /// <summary>No devices are attached to the stand-in.</summary>
        public DeviceInfos DeviceInfos { get; } = new DeviceInfos();
    }

    public class ImageFile
    {
        public string FileExtension { get; set; } = string.Empty;
        public int FrameCount { get; set; }

        public void SaveFile(string filename) => throw new InvalidOperationException("No scanned image to save.");
    }

    public class CommonDialog
    {
        /// <summary>There is no device to transfer from.</summary>
        public object ShowTransfer(Item item, string format_id, bool cancel_error) => throw new InvalidOperationException("No WIA device is present.");
    }
}
