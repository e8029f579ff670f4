/*
 * Stores office contact and address data, together with the current employee's number and rank, as
 * one SQLite row.
 */
using SQLite;
using System.Reflection;

namespace LORVAREL.Core.Materials.Offline
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class OfflineOffice : IDBObject
    {
        [PrimaryKey]
        public int ID { get; set; } = 1;

        public int EmployeeNumber { get; set; }
        /// <summary>
        /// This is a plain int; unlike OfflineEmployee and OfflineUser, no UserRank property wraps
        /// it here.
        /// </summary>
        public int EmployeeRank { get; set; }
        public int OfficeNumber { get; set; }
        public string OfficeName { get; set; }
        public string OfficeShort { get; set; }
        public string Street { get; set; }
        public string Locality { get; set; }
        public string Zipcode { get; set; }
        public string CountryCode { get; set; }
        public string Company { get; set; }
        public string Brand { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string Executive1 { get; set; }
        public string Executive2 { get; set; }
        public string Executive3 { get; set; }
    }
}
