/*
 * Carries the fields of an account sign-up: login credentials, an optional company link and
 * manager flag, an activation flag, an agency id, and contact and address details; it has no
 * behavior.
 */
using RalraRio;
using System;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// With no access modifier the class is internal, so only code in this assembly can use it.
    /// </summary>
    class RegistrationRequest
    {
        public string Email { get; set; }
        public string Password { get; set; }

        //Fields for FieldTestTech Account
        public string CompanyId { get; set; }
        public bool IsCompanyManager { get; set; }

        //Flags to ignore email verification
        public bool IsActivated { get; set; }

        //ProctorAgency Stuff
        public string ProctorAgencyId { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Phone { get; set; }
        public string HERSRaterID { get; set; }
        public string Country { get; set; }        
    }
}
