using RalraRio.Enums;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    /// <summary>
    /// Address for a company or a technician. Required marks Address1, City, Zip, AddressType and
    /// Country for DataAnnotations validation only. DataContract serialization does not enforce
    /// them.
    /// </summary>
    [DataContract]
    public class ThirdPartyAddressDTO
    {
        /// <summary>
        /// Id of an existing row when editing.
        /// </summary>
        [DataMember]
        /// <summary>
        /// Used for editing only to persist EF changes.  In a NEW this should be left blank
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The validator rejects null, empty or whitespace.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [DataMember]
        /// <summary>
        /// This should be the unformatted street address on this line (I.E. NOT SUITE NUMBER)
        /// </summary>
        public string Address1 { get; set; }

        [DataMember]
        /// <summary>
        /// This should be the street address on line 2
        /// </summary>
        public string Address2 { get; set; }

        [DataMember]
        public string SuiteNumber { get; set; }

        /// <summary>
        /// The validator rejects null, empty or whitespace.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [DataMember]
        public string City { get; set; }

        /// <summary>
        /// May be null so that addresses without states still pass validation.
        /// </summary>
        [DataMember]//some countries outside us may not have a State so removed [Required]
        public string State { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        [DataMember]
        public string Zip { get; set; }

        /// <summary>
        /// Required has no effect on a non-nullable enum; the default value always passes.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [DataMember]
        public EnumAddressType AddressType { get; set; }

        /// <summary>
        /// Must be present for validation, even though State is optional.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        [DataMember]
        public string Country { get; set; }

        /// <summary>
        /// Owner ids; AddressType tells which one applies.
        /// </summary>
        [DataMember]
        public string UserAccountId { get; set; }

        [DataMember]
        public string CompanyId { get; set; }
    }
}
