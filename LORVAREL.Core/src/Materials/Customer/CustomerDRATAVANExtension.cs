using System;
using System.Reflection;
using LORVAREL.Core.Values;

namespace LORVAREL.Core.Materials.Customer
{
    /// <summary>
    /// More infos about a dratavan object.
    /// </summary>
    public class CustomerDRATAVANExtension
    {
        /// <summary>
        /// Objekt-notizen
        /// </summary>
        public string Notes { get; }

        /// <summary>
        /// MATour-notizen
        /// </summary>
        public string MA_Notes { get; }

        /// <summary>
        /// Abrechnungsnotizen
        /// </summary>
        public string Invoice_Notes { get; }

        /// <summary>
        /// Hauptsächlich abzureinigende Fläche, wenn bekannt
        /// </summary>
        public decimal Area { get; }

        /// <summary>
        /// Reinigungszeit
        /// </summary>
        public int Duration { get; }

        /// <summary>
        /// Spezialmaterial, falls nötig
        /// </summary>
        public string SpecialTools { get; }

        /// <summary>
        /// DRATAVAN-Paket
        /// </summary>
        public DRATAVAN_Package ServicePackage { get; }

        /// <summary>
        /// Tour identifier on which this object is serviced.
        /// </summary>
        public int? TourID { get;  }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:LORVAREL.Core.Materials.Customer.CustomerDRATAVANExtension"/> class.
        /// </summary>
        /// <param name="notes">Notes.</param>
        /// <param name="mA_Notes">MA notes.</param>
        /// <param name="invoice_Notes">Invoice notes.</param>
        /// <param name="area">Area.</param>
        /// <param name="duration">Duration.</param>
        /// <param name="specialTools">Special tools.</param>
        /// <param name="tourID">Tour identifier.</param>
        /// <param name="servicePackage">Service package.</param>
        public CustomerDRATAVANExtension(string notes, string mA_Notes, string invoice_Notes, decimal area, int duration, string specialTools, int? tourID, DRATAVAN_Package servicePackage)
        {
            // Values are stored as given without range checks; Area and Duration may be zero, and
            // TourID null means no tour is assigned.
            Notes = notes;
            MA_Notes = mA_Notes;
            Invoice_Notes = invoice_Notes;
            Area = area;
            Duration = duration;
            SpecialTools = specialTools;
            TourID = tourID;
            ServicePackage = servicePackage;
        }

        /// <summary>
        /// Returns a string for the type of a dratavan package.
        /// </summary>
        /// <returns>The package type to string.</returns>
        /// <param name="t">the package type</param>
        public static string DRATAVAN_PackageTypeToString(DRATAVAN_PackageType t)
        {
            // The labels are the German display texts; AllInclusive shows as the fixed-price label
            // to match its enum description.
            switch(t)
            {
                case DRATAVAN_PackageType.Basic:
                    return "Basis";
                case DRATAVAN_PackageType.Premium:
                    return "Premium";
                case DRATAVAN_PackageType.AllInclusive:
                    return "Pauschalpreis";
                default:
                    // Any value outside the three defined members, for example a cast integer,
                    // shows a placeholder instead of throwing.
                    return " -- ";
            }
        }


        /// <summary>
        /// The Type of a DRATAVAN-Package
        /// </summary>
        [Obfuscation(Exclude = true, Feature = "MembersOnly", ApplyToMembers = true)]
        public enum DRATAVAN_PackageType
        {
            /// <summary>
            /// Standard package
            /// </summary>
            Basic,
            /// <summary>
            /// Standard + more stuff
            /// </summary>
            Premium,
            /// <summary>
            /// a fixed price object
            /// </summary>
            AllInclusive
        }

        /// <summary>
        /// Describes one DRATAVAN package.
        /// </summary>
        public class DRATAVAN_Package
        {
            /// <summary>
            /// The type of the service package
            /// </summary>
            public DRATAVAN_PackageType Type { get; }

            /// <summary>
            /// The Entry fee
            /// </summary>
            public Money EntryFee { get; }

            /// <summary>
            /// The monthly fee
            /// </summary>
            public Money MonthlyFee { get; }

            /// <summary>
            /// The action fee
            /// </summary>
            public Money ActionFee { get; }
            
            /// <summary>
            /// Fees are stored as given; whether a fee applies for a given package type is left to
            /// the caller.
            /// </summary>
            public DRATAVAN_Package (DRATAVAN_PackageType type, Money entryFee, Money monthlyFee, Money actionFee)
            {
                this.Type = type;
                this.EntryFee = entryFee;
                this.MonthlyFee = monthlyFee;
                this.ActionFee = actionFee;
            }
        }
    }
}
