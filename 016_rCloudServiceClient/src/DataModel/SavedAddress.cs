// NOTE: This Table will always use the plural form
using Microsoft.WindowsAzure.MobileServices;
using System;
using System.ComponentModel.DataAnnotations;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// Saved building address owned by a technician. It is removed by soft delete through the
    /// Deleted flag.
    /// </summary>
    public class SavedAddress
    {
        /// <summary>
        /// To be used for incremental sends/syncs.
        /// </summary>
        [Version]
        public string Version { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// Linkage to the person who owns the address.
        /// <para>
        /// This is the <paramref name="Id"/> property of <see cref="LocalTechnician"/>
        /// </para> 
        /// </summary>
        public string TechnicianId { get; set; }

        #region  Street address details ---------------------------------------------

        public string Address { get; set; }

        public string Address2 { get; set; }

        public string SuiteNumber { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Zipcode { get; set; }

        public string Country { get; set; }
        #endregion

        public string Name { get; set; }

        /// <summary>
        /// Nullable sizes, where null means not entered, which is distinct from zero.
        /// </summary>
        public int? FloorAreaSqFt { get; set; }

        public int? VolumeCuFt { get; set; }

        public int? ElevationFt { get; set; }

        public int? YearBuilt { get; set; }

        /// <summary>
        /// Used for soft-deletion
        /// </summary>
        [Deleted]
        public bool Deleted { get; set; }

        /// <summary>
        /// Envelope area for the house
        /// </summary>
        public double? EnvelopeSurfaceAreaSqFt { get; set; }

        /// <summary>
        /// Copies the fields listed below into a new instance. Any property not listed keeps its
        /// default in the copy.
        /// </summary>
        public SavedAddress Clone()
        {
            return new SavedAddress
            {
                Id = this.Id,
                Address = this.Address,
                Address2 = this.Address2,
                SuiteNumber = this.SuiteNumber,
                City = this.City,
                Country = this.Country,
                ElevationFt = this.ElevationFt,
                EnvelopeSurfaceAreaSqFt = this.EnvelopeSurfaceAreaSqFt,
                FloorAreaSqFt = this.FloorAreaSqFt,
                Name = this.Name,
                State = this.State,
                TechnicianId = this.TechnicianId,
                Version = this.Version,
                VolumeCuFt = this.VolumeCuFt,
                YearBuilt = this.YearBuilt,
                Zipcode = this.Zipcode
            };
        }
    }
}
