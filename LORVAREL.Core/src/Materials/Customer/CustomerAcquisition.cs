using System;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Address;

namespace LORVAREL.Core.Materials.Customer
{
    /// <summary>
    /// Customer acquisitions (prospects).
    /// </summary>
    public class CustomerAcquisition
    {
        /// <summary>
        /// The identifier for this Acquisition
        /// </summary>
        public int ID { get; private set; }
        /// <summary>
        /// The name left to the company
        /// </summary>
        public NameTuple Name { get; }
        /// <summary>
        /// The prospect's Company
        /// </summary>
        public string Company { get; }
        /// <summary>
        /// The prospect's company category
        /// </summary>
        public string Category { get; }
        /// <summary>
        /// The prospect's website
        /// </summary>
        public string Website { get; }
        /// <summary>
        /// THe prospect's primary telephone (may be empty)
        /// </summary>
        public string Telephone1 { get; }
        /// <summary>
        /// The prospect's secondary telephone (may be empty)
        /// </summary>
        public string Telephone2 { get; }
        /// <summary>
        /// The prospect's email address
        /// </summary>
        public string Email { get; }
        /// <summary>
        /// The prospect's address (may be whatever)
        /// </summary>
        public Adresse Address { get; }
        /// <summary>
        /// The time this record was created
        /// </summary>
        public DateTime CreationTime { get; }
        /// <summary>
        /// An optional note your employee has left here.
        /// </summary>
        public string Note { get; }

        /// <summary>
        /// A list of some predefined categories for the default customer categories
        /// </summary>
        public static string[] PredefinedCategories = new string[]
        {
            "Hausverwaltung",
            "Restaurant",
            "Praxis",
            "Café",
            "Autohaus"
        };
        
        /// <summary>
        /// Every value is stored as given; ID may be zero or negative for a record not yet stored,
        /// which SetID relies on.
        /// </summary>
        public CustomerAcquisition(int iD, NameTuple name, string company, string category, string website, string telephone1, string telephone2, string email, Adresse address, DateTime creationTime, string note)
        {
            ID = iD;
            Name = name;
            Company = company;
            Category = category;
            Website = website;
            Telephone1 = telephone1;
            Telephone2 = telephone2;
            Email = email;
            Address = address;
            CreationTime = creationTime;
            Note = note;
        }

        /// <summary>
        /// Sets the identifier only while it is still unassigned (zero or negative); once positive,
        /// later calls are ignored, so a stored record keeps its ID.
        /// </summary>
        internal void SetID(int newId)
        {
            if (this.ID <= 0)
            {
                this.ID = newId;
            }
        }
    }
}
