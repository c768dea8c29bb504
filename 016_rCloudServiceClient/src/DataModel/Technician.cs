using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// Technician profile. DefaultState, DefaultCountry and FullName are derived on read and
    /// excluded from JSON and XML.
    /// </summary>
    public class Technician
    {
        /// <summary>
        /// To be used for incremental sends/syncs.
        /// </summary>
        [Version]
        public string Version { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// The AccountId from SelsatoAccount.
        /// </summary>
        public string SelsatoAccountId { get; set; }

        /// <summary>
        /// The CompanyId from SelsatoCompany.
        /// </summary>
        public string SelsatoCompanyId { get; set; }

        /// <summary>
        /// This expresses whether the account
        /// linked to this technician has an active subscription.
        /// </summary>
        public bool IsAccountInGoodStanding { get; set; }

        /// <summary>
        /// This must match the Username field.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// This must match the Username field.
        /// </summary>
        public string LastName { get; set; }

        public string EmailAddress { get; set; }

        /// <summary>
        /// This is the state in the technician's personal address.
        /// </summary>
        public string AddressState { get; set; }

        /// <summary>
        /// This is the country in the technician's personal address.
        /// </summary>
        public string AddressCountry { get; set; }

        /// <summary>
        /// This is the state in the technician's company.
        /// </summary>
        public string CompanyState { get; set; }

        /// <summary>
        /// This is the country in the technician's company.
        /// </summary>
        public string CompanyCountry { get; set; }

        /// <summary>
        /// This is the name of the company this technician is a member of.
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// This is the Access Key for the current user.
        /// This is the PrimaryAccessKey from the rCloudDataApi
        /// </summary>
        public string UserAccessKey { get; set; }

        /// <summary>
        /// Compare the personal Technician address's State/Province to the Company State/Province.
        /// 
        /// The State/Province from the company has priority, mostly because the fan tables are at the national level.
        /// 
        /// RULES:
        /// 
        /// 1) If COMPANY STATE is not empty -> COMPANY STATE is the default.
        /// 
        /// 2) If COMPANY STATE IS empty and TECH STATE, TECH COUNTRY and COMPANY COUNTRY are NOT empty
        ///    and TECH COUNTRY is the same as COMPANY COUNTRY -> TECH STATE is the default.
        /// 
        /// 3) Otherwise -> empty string.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public string DefaultState
        {
            // For example, company state empty, address "TX"/"US" and company country "US" gives
            // "TX". With company country "CA" it gives "".
            get
            {
                if (!string.IsNullOrEmpty(this.CompanyState))
                {
                    // uses the Company State
                    return this.CompanyState;
                }
                else if (!string.IsNullOrEmpty(this.AddressState) &&
                         !string.IsNullOrEmpty(this.AddressCountry) && 
                         !string.IsNullOrEmpty(this.CompanyCountry) && 
                         (this.CompanyCountry == this.AddressCountry))
                {
                    return this.AddressState;
                }
                else
                {
                    // return empty string since no match
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// When this getter is called it will return the default country for the current
        /// specified Technician.
        /// 
        /// 1. If there is a Company country specified use it as the default country.
        /// 
        /// 2. Otherwise use the personal address' country.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public string DefaultCountry
        {
            get
            {
                // Unlike DefaultState, this has no country match check. It may return null when
                // both countries are unset.
                if (!string.IsNullOrEmpty(CompanyCountry))
                {
                    return CompanyCountry;
                }
                else
                {
                    return AddressCountry;
                }
            }
        }

        /// <summary>
        /// When this getter is called it would just return a string that is the concatenation
        /// of the FirstName with a space and the LastName of the Technician.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public string FullName
        {
            get
            {
                // Null names become empty text, so a missing LastName gives "Jo " with a trailing
                // space.
                return FirstName + " " + LastName;
            }
        }
    }
}
