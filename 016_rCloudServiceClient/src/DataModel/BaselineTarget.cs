using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// A single baseline pressure reading. Index is 1-based, its position in the sample string.
    /// </summary>
    public class BaselineReading
    {
        public double PrA { get; set; }
        public int Index { get; set; }
    }

    /// <summary>
    /// The baseline measured before or after a test set. Samples are stored as text in
    /// SamplesString (PrA values separated by ';') and parsed lazily into SamplesList.
    /// </summary>
    public class BaselineTarget
    {
        [JsonIgnore]
        private List<BaselineReading> _samplesList;

        /// <summary>
        /// To be used for incremental sends/syncs.
        /// </summary>
        [Version]
        public string Version { get; set; }

        public string Id { get; set; }

        public string TechnicianId { get; set; }

        /// <summary>
        /// FK
        /// </summary>
        public string TestId { get; set; }

        /// <summary>
        /// FK
        /// </summary>
        public string TestDataSetId { get; set; }

        public int TestSetIndex { get; set; }

        public double Average { get; set; }

        /// <summary>
        /// Spread of the baseline samples (largest minus smallest PrA).
        /// </summary>
        public double Range { get; set; }

        public int DurationSeconds { get; set; }

        public bool IsBaselineBefore { get; set; }

        public bool IsBaselineAfter { get; set; }

        public string SamplesString { get; set; }

        [JsonIgnore]
        public List<BaselineReading> SamplesList
        {
            get
            {
                if (_samplesList == null)
                {
                    _samplesList = string.IsNullOrEmpty(SamplesString)
                        ? new List<BaselineReading>()
                        : DeserializeBaselineSamples(SamplesString);
                }
                return _samplesList;
            }
        }

        public static string SerializeBaselineSamples(List<BaselineReading> samples)
        {
            return string.Join(";", samples.Select(s => s.PrA.ToString(NumberFormatInfo.InvariantInfo)));
        }

        private static List<BaselineReading> DeserializeBaselineSamples(string samplesString)
        {
            return samplesString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select((s, i) => new BaselineReading { PrA = double.Parse(s, NumberFormatInfo.InvariantInfo), Index = i + 1 })
                .ToList();
        }
    }
}
