/*
 * Baseline pressure record for one test set that stores its samples as a single
 * semicolon-separated string and parses them on demand. SamplesList turns SamplesString into
 * reading objects on its first read and caches the result. The two average methods then average
 * the non-negative readings and the negative readings separately. After the first read the cache
 * is not rebuilt, even if SamplesString changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class rCloudBaselineTargetDTO : BaseDTOClass
    {
        /// <summary>
        /// Cache filled by the first read of SamplesList; null means the samples have not been
        /// parsed yet.
        /// </summary>
        private List<rCloudBaselineReadingDTO> _samplesList;

        [DataMember]
        public int TestSetIndex { get; set; }
        [DataMember]
        public bool IsBaselineBefore { get; set; }
        [DataMember]
        public bool IsBaselineAfter { get; set; }
        [DataMember]
        public double Average { get; set; }
        [DataMember]
        public int DurationSeconds { get; set; }
        [DataMember]
        public string SamplesString { get; set; }
        [DataMember]
        public string TestDataSetId { get; set; }

        /// <summary>
        /// Not a data member, so only SamplesString crosses the wire. A null or empty string gives
        /// an empty list, and that empty list is cached too.
        /// </summary>
        public List<rCloudBaselineReadingDTO> SamplesList
        {
            get
            {
                if (_samplesList == null)
                {
                    if (string.IsNullOrEmpty(SamplesString))
                    {
                        _samplesList = new List<rCloudBaselineReadingDTO>();
                    }
                    else
                    {
                        _samplesList = DeserializeBaselineSamples(SamplesString);
                    }
                }
                return _samplesList;
            }
        }

        /// <summary>
        /// Averages readings at or above zero, so a zero reading counts here. Returns 0 when there
        /// are no such readings. Example: samples 2, -1 and 4 give (2 + 4) / 2 = 3.
        /// </summary>
        public double CalculatePositiveAverage()
        {
            double avg = 0;
            int countedSamples = 0;
            if (SamplesList.Count > 0)
            {
                foreach (rCloudBaselineReadingDTO sample in SamplesList)
                {
                    if (sample.PrA >= 0)
                    {
                        avg += sample.PrA;
                        countedSamples++;
                    }
                }
                if (countedSamples > 0)
                {
                    avg = avg / countedSamples;
                }
            }
            return avg;
        }

        /// <summary>
        /// Mirror of the positive average, taken over readings below zero. Samples 2, -1 and -3
        /// give (-1 - 3) / 2 = -2, and a list with no negative readings gives 0.
        /// </summary>
        public double CalculateNegativeAverage()
        {
            double avg = 0;
            int countedSamples = 0;
            if (SamplesList.Count > 0)
            {
                foreach (rCloudBaselineReadingDTO sample in SamplesList)
                {
                    if (sample.PrA < 0)
                    {
                        avg += sample.PrA;
                        countedSamples++;
                    }
                }
                if (countedSamples > 0)
                {
                    avg = avg / countedSamples;
                }
            }
            return avg;
        }

        /// <summary>
        /// Parses each entry with the invariant culture, so decimals must use a dot. A non-numeric
        /// entry makes double.Parse throw FormatException, which then reaches whoever read
        /// SamplesList.
        /// </summary>
        private List<rCloudBaselineReadingDTO> DeserializeBaselineSamples(string samplesString)
        {
            List<rCloudBaselineReadingDTO> samples = new List<rCloudBaselineReadingDTO>();
            // Empty entries are dropped, so "1.5;;-0.2;" gives two readings with indexes 1 and 2.
            List<string> samplesStringArray =
                new List<string>(samplesString.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
            int index = 0;
            foreach (string s in samplesStringArray)
            {
                string currSample = s;
                rCloudBaselineReadingDTO newSample = new rCloudBaselineReadingDTO
                {
                    PrA = double.Parse(currSample, NumberFormatInfo.InvariantInfo),
                    Index = index + 1
                };
                samples.Add(newSample);
                index++;
            }
            return samples;
        }
    }
}
