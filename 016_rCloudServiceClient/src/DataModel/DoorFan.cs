/*
 * Fan record synced through the mobile services client, where the Version attribute tracks the row
 * version and the Deleted attribute marks soft deletion; Clone makes a separate copy of it.
 */
using Microsoft.WindowsAzure.MobileServices;
using System;


namespace rCloudServiceClient.DataModel
{
    public class DoorFan
    {
        /// <summary>
        /// To be used for incremental sends/syncs.
        /// </summary>
        [Version]
        public string Version { get; set; }

        public string Id { get; set; }

        public string SerialNumber { get; set; }

        public string Model { get; set; }

        /// <summary>
        /// The System User that created this record.
        /// </summary>
        public string TechnicianId { get; set; }

        public string Name { get; set; }

        [Deleted]
        public bool Deleted { get; set; }

        /// <summary>
        /// Copies all seven properties, Id and Version included, so the copy still names the same
        /// row; setting a property on the copy does not touch the original.
        /// </summary>
        public DoorFan Clone()
        {
            return new DoorFan
            {
                Deleted = this.Deleted,
                Id = this.Id,
                Model = this.Model,
                Name = this.Name,
                SerialNumber = this.SerialNumber,
                TechnicianId = this.TechnicianId,
                Version = this.Version
            };
        }
    }
}
