/*
 * Request for statistics over a date range, with flags to leave out two groups of technicians and
 * comma-separated emails to ignore. Setting IgnoreTheseEmails stores the raw text and at once
 * rebuilds a private list from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class CalculateStatisticsDTO : BaseDTOClass
    {
        /// <summary>
        /// Not a data member, so it is never serialized; only the string setter fills it.
        /// </summary>
        List<string> _ignoreTheseEmailsList;
        string _ignoreTheseEmails;

        [DataMember]
        public string IgnoreTheseEmails
        {
            get
            {
                return _ignoreTheseEmails;
            }
            set
            {
                _ignoreTheseEmails = value;
                CreateIgnoreEmailList();
            }
        }

        [DataMember]
        public DateTime DateFrom { get; set; }

        [DataMember]
        public DateTime DateTo { get; set; }

        [DataMember]
        public bool IgnoreSelsatoTechs { get; set; }

        [DataMember]
        public bool IgnoreEvnetroTechs { get; set; }

        /// <summary>
        /// Splits on commas and trims each part: " a , b " gives ["a", "b"], text with no comma
        /// gives one trimmed entry, and "a,,b" keeps an empty entry. For null or whitespace the
        /// list is not replaced, so it stays empty on first use or keeps its earlier entries.
        /// </summary>
        private void CreateIgnoreEmailList()
        {
            if (_ignoreTheseEmailsList == null) 
            { 
                _ignoreTheseEmailsList = new List<string>(); 
            }

            if (!string.IsNullOrWhiteSpace(_ignoreTheseEmails))
            {

                if (_ignoreTheseEmails.Contains(','.ToString()))
                {
                    _ignoreTheseEmailsList = new List<string>();
                    foreach(string email in _ignoreTheseEmails.Split(',').ToList()) { _ignoreTheseEmailsList.Add(email.Trim()); }
                }
                else
                {
                    _ignoreTheseEmailsList = new List<string>();
                    _ignoreTheseEmailsList.Add(_ignoreTheseEmails.Trim());
                }
            }
        }
    }
}
