/*
 * Adds counts of technicians, tests and user accounts to the company fields it inherits.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class CompanyLiteStatsDTO : CompanyLiteDTO
    {
        [DataMember]
        public int NumberOfTechs { get; set; }

        [DataMember]
        public int NumberOfTests { get; set; }

        [DataMember]
        public int NumberOfUserAccounts { get; set; }

        /// <summary>
        /// Name and Id come from the base class, and tests print before techs. Name X with 12
        /// tests, 3 techs, 4 accounts and Id 7 gives "X, # of Tests: 12, # of Techs: 3, # of User
        /// Accounts: 4, Id: 7"; a null Name makes the text start with a comma.
        /// </summary>
        public override string ToString()
        {
            return Name + ", # of Tests: " + NumberOfTests.ToString() + ", # of Techs: " + NumberOfTechs.ToString()
                + ", # of User Accounts: " + NumberOfUserAccounts.ToString() + ", Id: " + Id;
        }
    }
}
