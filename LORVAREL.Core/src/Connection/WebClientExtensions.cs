namespace LORVAREL.Core.Connection
{
	public static class WebClientExtensions
	{
		/// <summary>
		/// Joins the values into one server field list, the same as <see cref="WebClient.Encode"/>.
		/// </summary>
		public static string Encode(this object[] values)
		{
			return WebClient.Encode(values);
		}
	}
}
