using System.Reflection;
using LORVAREL.Core.Materials.Absence;
using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Materials.Data;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials.Reimbursement;
using LORVAREL.Core.Materials.Vacation;
using LORVAREL.Core.Materials.WorkTime;
using System.Threading.Tasks;

namespace LORVAREL.Core
{
    /// <summary>
    /// Enables objects to be used in database without ambiguous method choice in IDatabase.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public interface IDBObject
    {
        /// <summary>
        /// Indicates whether the object is new (0) or loaded from an (older) database (>=1).
        /// </summary>
        int ID { get; set; }
    }

    /// <summary>
    /// Enables DBSerialization for complex objects.
    /// </summary>
    public interface IDBSerializable
    {
        /// <summary>
        /// Implement object in this method => Add all members, but not the database specific ones (ID,...).
        /// </summary>
        string ToDatenbankString();
    }

    /// <summary>
    /// Combines every record-specific database contract with generic save and delete.
    /// </summary>
    public interface IDatabase :
        IAbsenceDB, IAssignmentDB, IDataTrafficDB, IErrorDB,
        IReimbursementDB, IVacationDB, IWorktimeDB
    {

        /// <summary>
        /// Saves or updates the database entry.
        /// </summary>
        /// <returns>The rows affected</returns>
        Task<int> Save(IDBObject item);

        /// <summary>
        /// Deletes the database entry.
        /// </summary>
        /// <returns>The rows affected</returns>
        Task<int> Delete(IDBObject item);
    }
}
