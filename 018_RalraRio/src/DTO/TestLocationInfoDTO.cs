/*
 * Extends the base address contract with a verified address string and builds a one-line display
 * form of the whole address.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class TestLocationInfoDTO : BaseAddressDTO
    {
        [DataMember]
        public string VerifiedAddress { get; set; }

        public override string ToString()
        {
            string displayAddress = Address1;
            // A suite number goes in front of the street line, so "4B" and "12 Main St" give "4B
            // 12 Main St".
            if (!string.IsNullOrWhiteSpace(this.SuiteNumber))
                displayAddress = SuiteNumber + " " + Address1;

            if (!string.IsNullOrWhiteSpace(this.Address2))
                displayAddress = displayAddress + " " + Address2;
            // City, state, zip and the verified address in parentheses are always appended, even
            // when they are empty.
            displayAddress = displayAddress + " " + City + ", " + State + " " + Zip + " (" + VerifiedAddress + ")";

            return displayAddress;
        }
    }
}
