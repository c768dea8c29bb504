/*
 * These are XML-serializable models for a list of available firmware updates, rooted at
 * AvailableFirmwareUpdates. Each FirmwareUpdate element carries version and filesize attributes,
 * an optional nested RequiredUpdate of the same type forming a chain, and a BinFiles list of
 * BinFile names. The parameterless constructors let XmlSerializer create the objects.
 */
using System;
using System.Xml.Serialization;

namespace CommonResourcesLib
{
    [Serializable]
    public class FirmwareUpdateInfo
    {
        [XmlAttribute("version")]
        public string Version { get; set; }
        [XmlAttribute("filesize")]
        public long FileSize { get; set; }

        /// <summary>
        /// Same type nested, so a required update can itself name a further required update.
        /// </summary>
        [XmlElement("RequiredUpdate")]
        public FirmwareUpdateInfo RequiredUpdate { get; set; }

        [XmlArray("BinFiles")]
        [XmlArrayItem("BinFile")]
        public string[] BinFiles { get; set; }

        public FirmwareUpdateInfo() { }
    }

    [Serializable]
    [XmlRoot("AvailableFirmwareUpdates")]
    public class AvailableFirmwareUpdateInfo
    {
        [XmlArray("FirmwareUpdates")]
        [XmlArrayItem("FirmwareUpdate", typeof(FirmwareUpdateInfo))]
        public FirmwareUpdateInfo[] FirmwareUpdates { get; set; }

        public AvailableFirmwareUpdateInfo() { }
    }
}
