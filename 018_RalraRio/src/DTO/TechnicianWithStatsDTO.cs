using System.Runtime.Serialization;
using RalraRio.Enums;

/// <summary>
/// This DTO has technician info + on some number of stats.
/// </summary>
namespace RalraRio.DTO
{
    /// <summary>
    /// Technician plus a test count, for list display.
    /// </summary>
    [DataContract]
    public class TechnicianWithStatsDTO : TechnicianDTO
    {
        [DataMember]
        public int NumberOfTests { get; set; }

        /// <summary>
        /// For example, "Ann Lee, # of Tests: 12". A null name part leaves an extra space.
        /// </summary>
        public override string ToString()
        {
            return FirstName + " " + LastName + ", # of Tests: " + NumberOfTests.ToString();
        }
    }
}
