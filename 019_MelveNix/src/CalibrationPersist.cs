using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace MelveNix
{
    /// <summary>
    /// Serializable class representing the calibration file
    /// As legacy Calibration.xml can have multiple/arbitary devices, the range/gauge information for each is stored in a 'DeviceCalibration' object and added to a collection. This collection is then serialized to the file.
    /// </summary>
    [XmlRoot(ElementName = "Calibration")]
    public class SavedCalibrationData
    {
        /// <summary>
        /// Syncronisation
        /// </summary>
        private readonly object _devicesLock = new object();



        /// <summary>
        /// The collection of devices and their associated data for the calibration file
        /// </summary>
        private List<DeviceCalibration> _devices = new List<DeviceCalibration>();


    }

    /// <summary>
    /// Object representing a single device, it's known gauges, and calibration ranges
    /// </summary>
    [XmlType("Device")]
    public class DeviceCalibration : INPCObject
    {
        /// <summary>
        /// Creates an object representing a device and the known ranges/gauges from the calibration file
        /// </summary>
        public DeviceCalibration()
        {
        }


        /// <summary>
        /// Brand that the device is made by
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }


        /// <summary>
        /// Unique device identifier for the main module used in all DM20,DM30, and DM40 devices
        /// </summary>
        [XmlAttribute]
        public int DM2ID { get; set; }

        /// <summary>
        /// Unique device identifier for the DM32 module
        /// </summary>
        [XmlAttribute]
        public int DM32ID { get; set; }

        /// <summary>
        /// Unique device identifier for the DM32X module
        /// </summary>
        [XmlAttribute]
        public int DM32XID { get; set; }

        /// <summary>
        /// Name or reference for how the gauge was calibrated.
        /// </summary>
        private string _calibrationNotes;

        /// <summary>
        /// Name or reference for how the gauge was calibrated.
        /// </summary>
        [XmlAttribute]
        public string CalibrationNotes
        {
            // The setter raises a change notification only when the value actually differs.
            get { return _calibrationNotes; }

            set
            {
                if (_calibrationNotes != value)
                {
                    _calibrationNotes = value;
                    RaisePropertyChanged("CalibrationNotes");
                }
            }
        }

        /// <summary>
        /// Field for the calibration certificate
        /// </summary>
        private string _calibrationCertificate;


        /// <summary>
        /// Additional information about the gauge
        /// </summary>
        [XmlAttribute]
        public string CalibrationCertificate
        {
            get { return _calibrationCertificate; }

            set
            {
                if (_calibrationCertificate != value)
                {
                    _calibrationCertificate = value;
                    RaisePropertyChanged("CalibrationCertificate");
                }
            }
        }

        /// <summary>
        /// the brands that are defined, are stored in device collection classes
        /// are not used externally with this name - they don't appear in database
        /// </summary>
        [XmlAttribute(AttributeName = "make")]
        public string Make { get; set; }


        /// <summary>
        /// Whether the device is an SR edition
        /// </summary>
        [XmlAttribute]
        public bool SR { get; set; }


        /// <summary>
        /// Density that the test test fan constant were calibrated at
        /// </summary>
        [XmlAttribute]
        public double CalibrationDensity { get; set; }


        /// <summary>
        /// Unique identifier that can be written onto devices where the device is polled for a unique serial.
        /// Currently only the DM32X uses this functionality
        /// </summary>
        [XmlAttribute]
        public string DeviceSerialNumber { get; set; }

	    /// <summary>
	    /// Is this object populated from online or local data
	    /// </summary>
	    private bool _RetrievedOnline;

        /// <summary>
        /// Is this object populated from online or local data
        /// </summary>
        [XmlAttribute]
        public bool RetrievedOnline
        {
            get { return _RetrievedOnline; }
            set
            {
                // Unlike the other notifying properties, this raises a change notification even
                // when the same value is assigned again.
                _RetrievedOnline = value;
                RaisePropertyChanged("RetrievedOnline");
            }
        }

        /// <summary>
        /// Syncronisation
        /// </summary>
        private readonly object _rangesLock = new object();

        /// <summary>
        /// Gauges available on this device
        /// </summary>
        private List<CalibrationGauge> _gauges = new List<CalibrationGauge>();

        /// <summary>
        /// Ranges available on this device
        /// </summary>
        private CalibrationRangeList _ranges = new CalibrationRangeList();

    }


    /// <summary>
    /// Object representing a single gauge, linked to a specific device
    /// </summary>
    [XmlType("Gauge")]
    public class CalibrationGauge
    {
		/// <summary>
		/// Friendly name
		/// </summary>
		[XmlAttribute]
		public string Name { get; set; }

    }


    /// <summary>
    /// Collection of ranges that should be attributed to one or more devices
    /// </summary>
    [XmlRoot("Ranges")]
    public class CalibrationRangeList : List<CalibrationRange>, IXmlSerializable
    {
        /// <summary>
        /// Version of serialized data (this class doesn't do anything with the value, outside of serialization)
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }


        /// <summary>
        /// Used for serialization, returns null for use by Serialization framework
        /// </summary>
        /// <returns></returns>
        public XmlSchema GetSchema()
        {
            // IXmlSerializable requires this method; returning null is the expected result.
            return (null);
        }

        /// <summary>
        /// Performs the readxml attribute, delegated by serialization framework
        /// </summary>
        /// <param name="reader">reader containing xml</param>
        public void ReadXml(XmlReader reader)
        {
            //Move to the contents of the reader
            reader.MoveToContent();

            //Store the version attribute, for future serialization operations
            Version = reader.GetAttribute("version");

            // This must be read before Read() moves the reader, because afterwards the flag
            // describes the next node rather than the Ranges element.
            bool wasEmpty = reader.IsEmptyElement;

            //Move position of the reader eady to read ranges
            reader.Read();

            //Check for empty ranges data
            if (!wasEmpty)
            {
                //Create a serializer for a range object
                XmlSerializer ser = new XmlSerializer(typeof(CalibrationRange));

                //Read the first range
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    //Deserialize the current range
                    CalibrationRange range = (CalibrationRange)ser.Deserialize(reader);

                    //Add it to the collection
                    Add(range);

                    //Move to the next item
                    reader.MoveToContent();
                }

                //End the element
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Performs the write xml attribute, delegated by serialization framework
        /// </summary>
        /// <param name="writer">writer to serialize to</param>
        public void WriteXml(XmlWriter writer)
        {
            //Create a serializer for a range object
            XmlSerializer ser = new XmlSerializer(typeof(CalibrationRange));

            //Serialize the version attribute
            writer.WriteAttributeString("version", Version);

            //Serialize each range item
            foreach (CalibrationRange range in this)
            {
                // Each range is written as its own nested element inside the Ranges element whose
                // version attribute was written above.
                ser.Serialize(writer, range);
            }
        }
    }


    /// <summary>
    /// Object representing a single calibration range
    /// </summary>
    [XmlType("Range")]
    public class CalibrationRange : INPCObject
    {
        /// <summary>
        /// Creates a new object representing a calibration range
        /// </summary>
        public CalibrationRange()
        {
        }

        /// <summary>
        /// Friendly range name
        /// </summary>
        private string _name;


        /// <summary>
        /// Friendly range name
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get { return (_name); }

            set
            {
                // Skips the notification when the value is unchanged; this equality check is
                // repeated for each coefficient below.
                if (_name == value)
                {
                    return;
                }

                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Unique identifier for this range
        /// </summary>
        [XmlAttribute]
        public int ID { get; set; }


        /// <summary>
        /// N value for this range/gauge as detevermined by test
        /// </summary>
        private double _n;


        /// <summary>
        /// N value for this range/gauge as detevermined by test
        /// </summary>
        [XmlAttribute]
        public double N
        {
            get { return (_n); }

            set
            {
                // Coefficients are compared with exact double equality, so a difference in the
                // smallest digit still counts as a change and raises a notification.
                if (_n == value)
                {
                    return;
                }

                _n = value;
                RaisePropertyChanged("N");
            }
        }


        /// <summary>
        /// K value for this range/gauge as detevermined by test
        /// </summary>
        private double _k;


        /// <summary>
        /// K value for this range/gauge as detevermined by test
        /// </summary>
        [XmlAttribute]
        public double K
        {
            get { return (_k); }

            set
            {
                if (_k == value)
                {
                    return;
                }

                _k = value;
                RaisePropertyChanged("K");
            }
        }


        /// <summary>
        /// K1 value for this range/gauge as detevermined by test
        /// </summary>
        private double _k1;


        /// <summary>
        /// K1 value for this range/gauge as detevermined by test
        /// </summary>
        [XmlAttribute]
        public double K1
        {
            get { return (_k1); }

            set
            {
                if (_k1 == value)
                {
                    return;
                }

                _k1 = value;
                RaisePropertyChanged("K1");
            }
        }


        /// <summary>
        /// K2 value for this range/gauge as detevermined by test
        /// </summary>
        private double _k2;


        /// <summary>
        /// K2 value for this range/gauge as detevermined by test
        /// </summary>
        [XmlAttribute]
        public double K2
        {
            get { return (_k2); }

            set
            {
                if (_k2 == value)
                {
                    return;
                }

                _k2 = value;
                RaisePropertyChanged("K2");
            }
        }


        /// <summary>
        /// K3 value for this range/gauge as detevermined by test
        /// </summary>
        private double _k3;


        /// <summary>
        /// K3 value for this range/gauge as detevermined by test
        /// </summary>
        [XmlAttribute]
        public double K3
        {
            get { return (_k3); }

            set
            {
                if (_k3 == value)
                {
                    return;
                }

                _k3 = value;
                RaisePropertyChanged("K3");
            }
        }


        /// <summary>
        /// K4 value for this range/gauge as detevermined by test
        /// </summary>
        private double _k4;


        /// <summary>
        /// K4 value for this range/gauge as detevermined by test
        /// </summary>
        [XmlAttribute]
        public double K4
        {
            get { return (_k4); }

            set
            {
                if (_k4 == value)
                {
                    return;
                }

                _k4 = value;
                RaisePropertyChanged("K4");
            }
        }

        /// <summary>
        /// Minimum flow value where this range/gauge is within accuracy
        /// </summary>
        private double _mf;


        /// <summary>
        /// Minimum flow value where this range/gauge is within accuracy. ***BackwardsCompatibility_SHOULD ONLY BE IN XML***
        /// </summary>
        [XmlAttribute]
        public double MF
        {
            get { return (_mf); }

            set
            {
                if (_mf == value)
                {
                    return;
                }

                _mf = value;
                RaisePropertyChanged("MF");
            }
        }


        /// <summary>
        /// Whether this range/gauge is valid for super robust
        /// </summary>
        private bool _sr;


        /// <summary>
        /// Whether this range/gauge is valid for super robust
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool SR
        {
            // Because of DefaultValue(false), the serializer leaves out a false SR, and reading a
            // file without the attribute yields false.
            get { return (_sr); }

            set
            {
                if (_sr == value)
                {
                    return;
                }

                _sr = value;
                RaisePropertyChanged("SR");
            }
        }

		/// <summary>
		/// Was entered into the device by code directly(not read from XML or such like) and is NOT the result from points tested.
		/// </summary>
		[XmlAttribute, DefaultValue(false)]
		public bool DirectEntry { get; set; }

		/// <summary>
		/// Whether this range is coded as a polynomial.
		/// </summary>
		[XmlAttribute("polynomial"), DefaultValue(false)]
        public bool Polynomial { get; set; }


        /// <summary>
        /// A value for this range/gauge as detevermined by test
        /// </summary>
        private double _a;


        /// <summary>
        /// A value for this range/gauge as detevermined by test
        /// </summary>
        [XmlAttribute("a")]
        public double A
        {
            get { return (_a); }

            set
            {
                if (_a == value)
                {
                    return;
                }

                _a = value;
                RaisePropertyChanged("A");
            }
        }


        /// <summary>
        /// B value for this range/gauge as detevermined by test
        /// </summary>
        private double _b;


        /// <summary>
        /// B value for this range/gauge as detevermined by test
        /// </summary>
        [XmlAttribute("b")]
        public double B
        {
            get { return (_b); }

            set
            {
                if (_b == value)
                {
                    return;
                }

                _b = value;
                RaisePropertyChanged("B");
            }
        }


        /// <summary>
        /// C value for this range/gauge as detevermined by test
        /// </summary>
        private double _c;


        /// <summary>
        /// C value for this range/gauge as detevermined by test
        /// </summary>
        [XmlAttribute("c")]
        public double C
        {
            get { return (_c); }

            set
            {
                if (_c == value)
                {
                    return;
                }

                _c = value;
                RaisePropertyChanged("C");
            }
        }


        /// <summary>
        /// D value for this range/gauge as detevermined by test
        /// </summary>
        private double _d;


        /// <summary>
        /// D value for this range/gauge as detevermined by test
        /// </summary>
        [XmlAttribute("d")]
        public double D
        {
            get { return (_d); }

            set
            {
                if (_d == value)
                {
                    return;
                }

                _d = value;
                RaisePropertyChanged("D");
            }
        }


        /// <summary>
        /// F value for this range/gauge as detevermined by test
        /// </summary>
        private double _f;


        /// <summary>
        /// F value for this range/gauge as detevermined by test
        /// </summary>
        [XmlAttribute("f")]
        public double F
        {
            get { return (_f); }

            set
            {
                if (_f == value)
                {
                    return;
                }

                _f = value;
                RaisePropertyChanged("F");
            }
        }


        /// <summary>
        /// G value for this range/gauge as detevermined by test
        /// </summary>
        private double _g;


        /// <summary>
        /// G value for this range/gauge as detevermined by test
        /// </summary>
        [XmlAttribute("g")]
        public double G
        {
            get { return (_g); }

            set
            {
                if (_g == value)
                {
                    return;
                }

                _g = value;
                RaisePropertyChanged("G");
            }
        }

    }

}
