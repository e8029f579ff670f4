namespace LORVAREL.Core.Materials.FlyerDistribution
{
	/// <summary>
	/// Values are implicit, starting at None = 0.
	/// </summary>
	public enum DistributionFlag
	{
		/// <summary>
		/// Kein sonderer Umstand
		/// </summary>
		None,

		/// <summary>
		/// Dieser Flyer sollte besonders beachtet werden, da dieser einzelne Einwohner besser anspricht.
		/// </summary>
		Star,

		/// <summary>
		/// Ähnlich wie <see cref="Star"/>, aber sollte besonders bis zum Auftragsabschluss begleitet 
		/// und auf Auftragsaustritt geachtet werden, kann nicht mit anderen Prioritäten verwechselt werden.
		/// </summary>
		Priority,

		/// <summary>
		/// Dieser Flyer wurde ordnungsgemäß und vom Benutzer als fertig kommuniziert abgearbeitet.
		/// </summary>
		Done,
	};
}
