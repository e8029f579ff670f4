/*
 * Represents a logged-in user with an ID, a rank and names, all fixed at construction, and a
 * settable Employee. It is built either from an employee, taking the ID from the number's int
 * conversion and the names from the employee, or from raw values, in which case Employee stays
 * null.
 */
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Employee;

namespace LORVAREL.Core.Materials.Employee
{
    public class User
    {
        /// <summary>
        /// Ranks for an Atlas login, whose reply only tells whether the user is a manager.
        /// </summary>
        public const UserRank RANK_MANAGER = UserRank.Mitarbeiterführend;
        public const UserRank RANK_USER = UserRank.user;

        public int ID { get; }
        public string Name => Forename + " " + Surname;
        /// <summary>
        /// An empty name adds the character '\0' instead of nothing, so "A" and "" give "A"
        /// followed by '\0'. A null name throws NullReferenceException.
        /// </summary>
        public string Initials => (Forename.Length > 0 ? Forename[0] : '\0') + "" + (Surname.Length > 0 ? Surname[0] : '\0') + "";
        public string Forename { get; }
        public string Surname { get; }
        public UserRank Rank { get; }
        public IMitarbeiterEinfach Employee { get; set; }
        public User(IMitarbeiterEinfach employee, UserRank rank)
        {
            // Uses the explicit int conversion of Mitarbeiternummer. A null employee throws
            // NullReferenceException here.
            ID = (int)employee.Mitarbeiternummer;
            Rank = rank;
            Forename = employee.Vorname;
            Surname = employee.Nachname;
            Employee = employee;
        }
        public User(int id, UserRank rank, string forename, string surname)
        {
            ID = id;
            Rank = rank;
            Forename = forename;
            Surname = surname;
        }
    }
}
