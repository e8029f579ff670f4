// Part of the stand-in server (see LorvarelServer.cs): offices (job J2).
namespace Stubs
{
	public partial class LorvarelServer
	{
		// 20 fields per office, as LORVARELConnection.GetOffices reads them.
		[Command("getStdOrte")]
		Reply GetOffices(Request r)
		{
			_ = r.User;
			return Reply.List(Data.Offices, o => new object[]
			{
				o.Number, o.Name, o.Short, o.Country,
				o.Street, o.PostalCode + " " + o.Location, o.Country, o.Lat, o.Lon,
				o.Phone, o.Fax, o.Weather, "", "", "", "", "", o.Info, o.SmsAllowed, o.ShowOnHomepage,
			});
		}
	}
}
