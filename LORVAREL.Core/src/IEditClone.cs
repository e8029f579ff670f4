namespace LORVAREL.Core
{
	/// <summary>
	/// Two-phase edit contract: changes go to a working copy, and Original only takes them when
	/// SaveChanges is called.
	/// </summary>
	public interface IEditClone<T>
	{
		T Original { get; }

		/// <summary>
		/// Writes the working copy's changes into Original.
		/// </summary>
		void SaveChanges();

		/// <summary>
		/// Augenblickliche Kopie wird verändert, Original nicht.
		/// </summary>
		T CopyChanges();
	}
}
