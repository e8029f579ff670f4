/*
 * Async store for absences: fetch one by id, list them by employee, list an absence's pictures or
 * only its unsynchronized ones, and save one, returning an int.
 */
using LORVAREL.Core.Materials.Note;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LORVAREL.Core.Materials.Absence
{
	public interface IAbsenceDB
	{
		Task<AbsenceData> GetAbsence( int id );
		Task<List<AbsenceData>> GetAbsences( int employee );
		Task<List<AbsencePicture>> GetAbsencePictures( int absence );
		Task<List<AbsencePicture>> GetAbsencePicsUnsynchronized( int absence );
		Task<int> Save( AbsenceData absence );
	}
}
