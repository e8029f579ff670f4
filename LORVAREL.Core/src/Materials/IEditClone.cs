namespace LORVAREL.Core.Materials
{
	/// <summary>
	/// Same contract as LORVAREL.Core.IEditClone, declared separately in this namespace, so the two
	/// types are not interchangeable.
	/// </summary>
	public interface IEditClone<T>
	{
		T Original { get; }

		void SaveChanges();

		T CopyChanges();
	}
}
