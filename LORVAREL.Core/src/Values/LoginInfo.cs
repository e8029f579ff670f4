/*
 * An immutable bundle of values describing a logged-in user: name, employee record, rank, office,
 * tariff, weather station, tax values, an atlas id and privileges. All of them are set once by the
 * constructor and exposed through getter-only properties.
 */
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Tax;

namespace LORVAREL.Core.Values
{
	public class LoginInfo
	{
		public string           Username       { get; }
		public MitarbeiterEinfach User           { get; }
		public UserRank         Rank           { get; }
		public int              Office         { get; }
		public Tariff           Tariff         { get; }
		public string           WeatherStation { get; }
		public TaxValues        Taxes          { get; }
		public int              AtlasID        { get; }
		public AllPrivileges    Privileges     { get; }

		/// <summary>
		/// AtlasID defaults to -1 and Privileges to null when callers leave them out, so code
		/// reading them must handle both values.
		/// </summary>
		public LoginInfo(string name,
		                 MitarbeiterEinfach user,
		                 UserRank rank,
		                 int office,
		                 Tariff tariff,
		                 string weatherStation,
		                 TaxValues taxes,
		                 int atlasID = -1,
		                 AllPrivileges privileges = null)
		{
			Username = name;
			User     = user;
			Rank     = rank;
			Office   = office;
			Tariff   = tariff;

			WeatherStation = weatherStation;
			Taxes          = taxes;
			AtlasID        = atlasID;
			Privileges     = privileges;
		}
	}
}
