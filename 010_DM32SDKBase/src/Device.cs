/*
 * Describes one device: its ID, make, model, minimum firmware version text and list of flow
 * ranges. ID, Name, MinFWVersion and Ranges can only be set through the full constructor. The
 * parameterless constructor keeps the placeholder texts, ID 0 and a null range list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DM32SDKBase
{
    public sealed class Device
    {
        private string _make = "Manufacturer";
        private string _name = "Model";
        private string _minFWVersion = "1.0.0";
        private int _myID;

        public Device(int id, string make, string name, List<Range> ranges, string minFW)
        {
            ID = id;
            Make = make;
            Name = name;
            Ranges = ranges;
            MinFWVersion = minFW;
        }

        public Device()
        {

        }

        public int ID
        {
            get { return _myID; }
            private set { _myID = value; }
        }
        public string Make
        {
            get { return _make; }
            set { _make = value; }
        }
        public string Name
        {
            get { return _name; }
            private set { _name = value; }
        }
        public string MinFWVersion
        {
            get { return _minFWVersion; }
            private set { _minFWVersion = value; }
        }

        public List<Range> Ranges { get; private set; }

        public Range FindRange(int id)
        {
            // With no ranges, lookup by ID logs the error and throws; this includes every Device
            // built with the parameterless constructor.
            if (Ranges == null || Ranges.Count == 0)
            {
                DM32ManagerBase.Logger.LogDebugMessage("ERROR: Ranges is null or empty");
                throw new InvalidOperationException();
            }

            var list = Ranges.Where(r => r.ID == id);
            // Materialises the filtered sequence once, so the check and the pick below do not run
            // the filter twice.
            var matched = list as IList<Range> ?? list.ToList();

            // An unknown ID falls back to the first range instead of null. With ranges whose IDs
            // are 5 and 6 in that order, FindRange(9) returns the range with ID 5.
            if (!matched.Any())
                return Ranges[0];
            return matched.FirstOrDefault();
        }

        public Range FindRange(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            // Unlike the ID lookup, an unmatched name gives null. The comparison is ordinal and
            // case-sensitive.
            return Ranges.FirstOrDefault(r => r.Name == name);
        }

        public override string ToString()
        {
            return string.Format("Device: {0} ID: {1}", Name, ID);
        }
    }
}
