/*
 * Stores one pressure target's averages together with its raw samples packed into SamplesString.
 * SamplesList decodes that string on first access and caches the result; it accepts either a JSON
 * array of samples or a colon-and-semicolon text form. SerializePressureTargetSamples writes the
 * text form and DeserializePressureTargetSamples reads it back.
 */
using CommonCalcApp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelneVia.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.WindowsAzure.MobileServices;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// One reading of a target; Index is the 1-based position assigned by the text parser and is
    /// not written by the serializer.
    /// </summary>
    public class PressureTargetSample
    {
        public double PrA { get; set; }
        public double PrB { get; set; }
        public double CFM { get; set; }
        public int Index { get; set; }
    }


    public class PressureTarget
    {
        /// <summary>
        /// Cache behind SamplesList; null means not yet decoded.
        /// </summary>
        [JsonIgnore]
        private List<PressureTargetSample> _samplesList;

        /// <summary>
        /// To be used for incremental sends/syncs.
        /// </summary>
        [Version]
        public string Version { get; set; }

        public string Id { get; set; }
        
        /// <summary>
        /// NOTE: zero is a valid value for targetPa
        /// This is not the same as PressureTargetSample.Index.
        /// That is a value starting at 1 to represent where that particular sample fell in the parent list.
        /// The TestSetIndex is a value representing where the parent list fell in a bigger list
        /// </summary>
        public int TestSetIndex { get; set; }

        /// <summary>
        /// FK
        /// </summary>
        public string TestDataSetId { get; set; }

        /// <summary>
        /// FK
        /// </summary>
        public string TestId { get; set; }

        public string TechnicianId { get; set; }

        public double AvgPrA { get; set; }
        public double AvgPrB { get; set; }
        public double AvgFlow { get; set; }

        public bool IsDepressurize { get; set; }


        public double? IntermediateFlow { get; set; }
        public double? CorrectedFlow { get; set; }
        public double? Error { get; set; }

        public string FanModel { get; set; }
        public string Range { get; set; }
        public int TimeAvg { get; set; }
        public double TargetPa { get; set; }

        public string SamplesString { get; set; }

      

        /// <summary>
        /// Decoded once, then reused: later changes to SamplesString are not seen, and edits to the
        /// returned list reach SamplesString only if the list is serialized and assigned back.
        /// </summary>
        [JsonIgnore]
        public List<PressureTargetSample> SamplesList
        {
            get
            {
                if (_samplesList == null)
                {
                    // Null or empty yields an empty list, never null.
                    if (string.IsNullOrEmpty(this.SamplesString))
                    {
                        _samplesList = new List<PressureTargetSample>();
                    }
                    else
                    {
                        try
                        {
                            // Checks that the text is JSON first; the text form, such as
                            // "1.00:2.00:3.00;", fails JSON parsing and falls into the catch.
                            JToken.Parse(this.SamplesString);
                            _samplesList = JsonConvert.DeserializeObject<List<PressureTargetSample>>(this.SamplesString, new JsonSerializerSettings() { ObjectCreationHandling = ObjectCreationHandling.Replace });
                        }
                        catch
                        {
                            // Also reached by valid JSON that is not a sample list; the text
                            // parser then keeps only well-formed entries, possibly none.
                            _samplesList = DeserializePressureTargetSamples(this.SamplesString);
                        }

                    }
                }
                return _samplesList;
            }
        }


        public static string SerializePressureTargetSamples(IList<PressureTargetSample> samplesList)
        {
            StringBuilder sb = new StringBuilder();

            string prA = string.Empty;
            string prB = string.Empty;
            string CFM = string.Empty;

            string formattedData = string.Empty;

            foreach (var sample in samplesList)
            {
                // Example: PrA 1.5, PrB 6.891 and CFM 60.6092 give "1.50:6.89:60.61;", rounded to
                // two decimals with the same provider the parser uses.
                prA = sample.PrA.ToString("F2", Conversion.NeutralNumbersConversionProvider);
                prB = sample.PrB.ToString("F2", Conversion.NeutralNumbersConversionProvider);
                CFM = sample.CFM.ToString("F2", Conversion.NeutralNumbersConversionProvider);
                formattedData = prA + ":" + prB + ":" + CFM + ";";

                sb.Append(formattedData);
            }

            // An empty list returns an empty string, which SamplesList decodes to an empty list.
            return sb.ToString();
        }

        public static List<PressureTargetSample> DeserializePressureTargetSamples(string samplesString)
        {
            List<PressureTargetSample> list = new List<PressureTargetSample>();

            // Empty pieces from a trailing or doubled ';' are dropped before numbering.
            List<string> theSamples = new List<string>(samplesString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));

            var prADbl = 0.0;
            var prBDbl = 0.0;
            var cfmDbl = 0.0;
            var sampleIndex = 0;

            foreach (var sample in theSamples)
            {
                // Counted before validation, so a skipped entry still uses up an index:
                // "1:2:3;bad;4:5:6;" gives samples with Index 1 and 3.
                sampleIndex++;

                // sample 1.2d3:6.89:60.609272985z9;
                string[] pca = sample.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

                // Needs at least three parts; further parts are ignored, and an entry with an
                // unparsable number is skipped without failing the rest.
                if (pca.Length >= 3 &&
                    double.TryParse(pca[0], NumberStyles.Number, Conversion.NeutralNumbersConversionProvider, out prADbl) &&
                    double.TryParse(pca[1], NumberStyles.Number, Conversion.NeutralNumbersConversionProvider, out prBDbl) &&
                    double.TryParse(pca[2], NumberStyles.Number, Conversion.NeutralNumbersConversionProvider, out cfmDbl))
                {

                    var pressureTargetSample = new PressureTargetSample()
                    {
                        PrA = prADbl,
                        PrB = prBDbl,
                        CFM = cfmDbl,
                        Index = sampleIndex,
                    };

                    list.Add(pressureTargetSample);
                }
            }

            return list;
        }
    }
}
