/*
 * Wraps a web api reply as a result code, a message, exception texts and the returned DTOs, with
 * DTO giving the first of them.
 */
using RalraRio.DTO;
using RalraRio.Enums;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RalraRio
{
    [DataContract]
    public class WebApiResult<TDTO> where TDTO : BaseDTOClass, new()
    {
        /// <summary>
        /// Starts both lists empty so callers can add to them without null checks.
        /// DataContractSerializer does not run constructors, so a reply missing either member
        /// deserializes it as null.
        /// </summary>
        public WebApiResult()
        {
            ExceptionList = new List<string>();
            DTOs = new List<TDTO>();
        }

        [DataMember]
        public WebApiResultEnum Result { get; set; }

        [DataMember]
        public string ResultMessage { get; set; }

        [DataMember]
        public List<string> ExceptionList { get; set; }

        [DataMember]
        public List<TDTO> DTOs { get; set; }

        /// <summary>
        /// Will only be populated if the query is for a single item
        /// </summary>
        public TDTO DTO
        {
            // DTO is not a DataMember, so only DTOs is serialized. With three items this returns
            // the first, and with a null or empty list it returns null.
            get
            {
                TDTO dto = default(TDTO);
                if (DTOs != null && DTOs.Count > 0)
                {
                    dto = DTOs[0];
                }
                return dto;
            }
        }
    }
}
