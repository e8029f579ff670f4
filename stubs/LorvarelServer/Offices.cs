// Part of the stand-in server (see LorvarelServer.cs): offices, their extended data and header images, contract
// areas and mails to the office management.
namespace Stubs
{
	public sealed partial class Data
	{
		/// <summary>Mails sent with setOffMail, in arrival order.</summary>
		public List<OfficeMail> OfficeMails { get; set; } = new List<OfficeMail>();
	}

	public sealed partial class Office
	{
		/// <summary>Up to three names of the office's managers.</summary>
		public List<string> Leaders { get; set; } = new List<string>();
		public string Company { get; set; }
		public string Brand { get; set; }
		public string Phone2 { get; set; }
		public string Mobile { get; set; }
		public bool Hidden { get; set; }
		public bool Inactive { get; set; }
		public string OperatingNumber { get; set; }
		public string TaxType { get; set; }
		public string TaxNumber { get; set; }
		public string Hrb { get; set; }
		public string Court { get; set; }
		public string Representative { get; set; }
		public string Iban { get; set; }
		public string Bic { get; set; }
		public string Bank { get; set; }
		public bool SmallBusiness { get; set; }
		public int DueDays { get; set; }
		/// <summary>The contract area as a polygon of [lat, lon] points.</summary>
		public List<decimal[]> Area { get; set; } = new List<decimal[]>();
		/// <summary>The office's header image, a PNG of 256 bytes at least, as WebClient.LoadFile reads shorter replies as text.</summary>
		public byte[] HeaderImage { get; set; }
	}

	public sealed class OfficeMail
	{
		public int From { get; set; }
		public int Office { get; set; }
		public string Subject { get; set; }
		public string Message { get; set; }
	}

	public partial class LorvarelServer
	{
		// 20 fields per office, in the order of the Standort constructor that
		// LORVARELConnection.GetOffices hands them to.
		static object[] OfficeFields(Office o) => new object[]
		{
			o.Number, o.Name, o.Short, o.Country,
			o.Street, o.PostalCode + " " + o.Location, o.Country, o.Lat, o.Lon,
			o.Leaders.ElementAtOrDefault(0) ?? "", o.Leaders.ElementAtOrDefault(1) ?? "", o.Leaders.ElementAtOrDefault(2) ?? "",
			o.Company, o.Brand, o.Phone, o.Phone2, o.Mobile, o.Email, o.Hidden, o.Inactive,
		};

		[Command("getStdOrte")]
		Reply GetOffices(Request r) => Reply.List(Data.Offices, OfficeFields);

		// 31 fields: the 20 above and those of the StandortErweitert constructor; "1" gives only
		// the user's own office.
		[Command("getStdOErw")]
		Reply GetExtendedOffices(Request r)
		{
			var user = r.User;
			return Reply.List(Data.Offices.Where(o => r.Arg(0) != "1" || o.Number == user.Office), o => OfficeFields(o).Concat(new object[]
			{
				o.OperatingNumber, o.TaxType, o.TaxNumber, o.Hrb, o.Court, o.Representative, o.Iban, o.Bic, o.Bank, o.SmallBusiness, o.DueDays,
			}).ToArray());
		}

		// office|"lat,lon,lat,lon..." for each office with an area; Val = onlyOwnOffice|onlyActiveOffices.
		[Command("getConArea")]
		Reply GetContractAreas(Request r)
		{
			var user = r.User;
			var offices = Data.Offices.Where(o => o.Area.Count > 0 && (r.Arg(0) != "1" || o.Number == user.Office) && (r.Arg(1) != "1" || !o.Inactive));
			return Reply.List(offices, o => new object[] { o.Number, string.Join(",", o.Area.SelectMany(p => p).Select(x => Reply.Field(x))) });
		}

		// The header image of the user's office as a file reply.
		[Command("getNarcissistDream")]
		Reply GetOfficeHeaderImage(Request r) => Reply.File(Data.Offices.First(o => o.Number == r.User.Office).HeaderImage, "image/png");

		[Command("setOffMail")]
		Reply SendOfficeMail(Request r)
		{
			var user = r.User;
			Data.OfficeMails.Add(new OfficeMail { From = user.Number, Office = user.Office, Subject = r.Arg(0), Message = r.Arg(1) });
			return Reply.True();
		}
	}
}
