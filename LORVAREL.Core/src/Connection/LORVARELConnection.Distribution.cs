/*
 * Client calls for flyer distribution and field inventory. Each method builds a session parameter
 * set around a command name with CreateSessionDict. It then reads the reply in one of three ways:
 * as rows handed to a lambda with a start index (LoadList, with the row width as its second
 * argument), as JSON, or as raw bytes. Upload methods write server IDs or sync flags back into the
 * objects passed in. A manual distribution must be uploaded before its sections and points,
 * because those are only sent once they carry the distribution's server ID.
 */
using System.Globalization;
using LORVAREL.Core.Materials.FlyerDistribution;
using LORVAREL.Core.Materials.Inventory;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Address;
using LORVAREL.Core.Values.FlyerDistribution;
using static LORVAREL.Core.Connection.WebClient;

namespace LORVAREL.Core.Connection
{
    public static partial class LORVARELConnection
    {
        #region userfriendly

        /// <summary>
        /// Each row has four fields: route ID, area number, name, and a GPS point list stored
        /// longitude first. Routes are grouped by area, so looking up an area with no routes yields
        /// an empty sequence rather than an error.
        /// </summary>
        public static async Task<ILookup<int, FlyerRoute>> GetDistributionRouteLookup()
        {
            Dictionary<string, string> parameters = CreateSessionDict("getFlyRoute");
            return (await LoadList(parameters, 4, (split, i) =>
            {
                int area = int.Parse(split[i + 1]);
                return Tuple.Create<int, FlyerRoute>(area, new FlyerRoute(int.Parse(split[i]), split[i + 2], ParseGPSArray(split[i + 3], GPSOrder.LonLat)));
            })).ToLookup(x => x.Item1, x => x.Item2);
        }

        public static async Task<List<OfflineRoute>> GetOfflineRoutes(DateTime since)
        {
            // The cutoff is converted to UTC and sent only to the minute, so seconds are dropped:
            // a cutoff at 14:05:59 is sent as the UTC equivalent of 14:05.
            JSONObject json = await LoadJson(CreateSessionDict("getFlyRouteOffline", since.ToUniversalTime().ToString("yyyy-MM-dd HH:mm")));
            // Each array element becomes one route; the center coordinates arrive as doubles and
            // are narrowed to float.
            return json.Array.Select(x => new OfflineRoute() { ID = x["ID"].Int, Area = x["Area"].Int, Name = x["Name"].String, CenterLat = (float)x["CenterLat"].Double, CenterLon = (float)x["CenterLon"].Double, Scale = x["Scale"].Int, Zoom = x["Zoom"].Int }).ToList();
        }

        public static Task<byte[]> GetOfflineRouteImage(int routeID)
        {
            // Returns the route image's raw bytes with no parsing.
            return LoadFile(CreateSessionDict("getFlyRouteImage", routeID));
        }

        public static async Task<List<AdresseGPS>> GetBlacklist(Standort office)
        {
            return (await LoadList(CreateSessionDict("getBlklstE"), 7, (split, i) =>
            {
                // The third field is the postal code; rows with a blank one yield null and are
                // dropped by the Where below, so the result holds only rows that have it.
                if (!string.IsNullOrWhiteSpace(split[i + 2]))
                {
                    // The fields are consumed in order through i++, which C# evaluates left to
                    // right: two address parts, the postal code resolved against the office's
                    // country, two more parts, then two coordinates parsed with the invariant
                    // culture so a '.' decimal point works regardless of device locale.
                    return new AdresseGPS(new Adresse(split[i++], split[i++], Postleitzahl.GibPLZ(split[i++], office.OfficeCountry), split[i++], split[i++]), new GPSTuple(double.Parse(split[i++], CultureInfo.InvariantCulture), double.Parse(split[i++], CultureInfo.InvariantCulture)));
                }
                return null;
            })).Where(x => x != null).ToList();
        }

        public static async Task<Tuple<List<GPSTime>, int>> GetFriendDistributions(Guid pseudo, int area, int last)
        {
            // id starts at the passed last value and only rises, so the returned number is the
            // largest row ID seen, or last when no row exceeds it: with last 10 and rows 12 and 11
            // it returns 12.
            int id = last;
            List<GPSTime> points = (await LoadList(CreateSessionDict("getFriendDist", pseudo, area, last), 4, (split, i) =>
            {
                // A row whose first field is not an integer still yields a point; it just leaves
                // id unchanged.
                if (int.TryParse(split[i], out int val))
                {
                    if (val > id)
                    {
                        id = val;
                    }
                }
                // The position is read starting at the second field, and the fourth field holds
                // the MySQL-style timestamp.
                return new GPSTime(ParseGPSTuple(split, i + 1), Converter.MySQLDateToDateTime(split[i + 3]));
            })).ToList();
            return Tuple.Create(points, id);
        }

        public static async Task<List<Tuple<string, GPSTime>>> GetFriendPositions(Guid pseudo, int area)
        {
            Dictionary<string, string> parameters = CreateSessionDict("getFriendPos", pseudo, area);
            return (await LoadList(parameters, 4, (split, i) =>
            {
                // The first field is a string kept alongside each position; the rest of the row is
                // laid out as in GetFriendDistributions.
                return Tuple.Create<string, GPSTime>(split[i], new GPSTime(ParseGPSTuple(split, i + 1), Converter.MySQLDateToDateTime(split[i + 3])));
            })).ToList();
        }

        public static async Task UploadWaypoints(List<WaypointDB> waypoints)
        {
            // Each waypoint becomes one comma-joined record: pseudonym ID, MySQL-style time,
            // latitude, longitude, accuracy.
            string[] data = waypoints.Select(x => string.Join(",", ConvertObjectToDBString(x.PseudoID), Converter.DateTimeToMySQLDateTime(x.Time), ConvertObjectToDBString(x.Lat), ConvertObjectToDBString(x.Lon), ConvertObjectToDBString(x.Accuracy))).ToArray();
            string[] split = await Send(CreateSessionDict("setWPData2", data));
            // Reply entries from the second onward map to waypoints in order, entry i belonging to
            // waypoints[i - 1]; an entry that isn't an integer leaves that waypoint's ServerID as
            // it was.
            for (int i = 1; i < split.Length; i++)
            {
                if (int.TryParse(split[i], out int id))
                {
                    waypoints[i - 1].ServerID = id;
                }
            }
        }

        public static async Task UploadFlyerpoints(List<FlyerpointDB> flyerpoints)
        {
            // Same record layout as UploadWaypoints, with the area inserted after the pseudonym
            // ID.
            string[] data = flyerpoints.Select(x => string.Join(",", ConvertObjectToDBString(x.PseudoID), x.Area, Converter.DateTimeToMySQLDateTime(x.Time), ConvertObjectToDBString(x.Lat), ConvertObjectToDBString(x.Lon), ConvertObjectToDBString(x.Accuracy))).ToArray();
            string[] split = await Send(CreateSessionDict("setFDItem2", data));
            // Same reply mapping as in UploadWaypoints: entry 1 sets flyerpoints[0].ServerID,
            // entry 2 sets flyerpoints[1].ServerID, and so on.
            for (int i = 1; i < split.Length; i++)
            {
                if (int.TryParse(split[i], out int id))
                {
                    flyerpoints[i - 1].ServerID = id;
                }
            }
        }

        public static async Task UploadOfflineFlyerpoints(Pseudonym pseudonym, List<OfflineFlyerpoint> flyers)
        {
            // Uses the given pseudonym's ID for every record instead of a per-item value, and
            // sends the same command as UploadFlyerpoints.
            string[] data = flyers.Select(x => string.Join(",", pseudonym.ID, x.Area, Converter.DateTimeToMySQLDateTime(x.Time), ConvertObjectToDBString(x.Lat), ConvertObjectToDBString(x.Lon), ConvertObjectToDBString(x.Accuracy))).ToArray();
            string[] split = await Send(CreateSessionDict("setFDItem2", data));
            // Reply entry i sets flyers[i - 1].ServerID when it parses as an integer.
            for (int i = 1; i < split.Length; i++)
            {
                if (int.TryParse(split[i], out int id))
                {
                    flyers[i - 1].ServerID = id;
                }
            }
        }

        public static async Task UploadManualDistribution(ManualDistribution dist)
        {
            // The creation time is sent in UTC.
            Dictionary<string, string> parameters = CreateSessionDict("setManualDistribution", dist.Distribution, dist.Area, dist.Created.ToUniversalTime());
            JSONObject id = await LoadJson(parameters);
            // The reply is read as the new server ID, a JSON integer.
            dist.ServerID = id.Int;
            dist.IsSynchronized = true;
            // Sections receive the server ID here; UploadManualSections skips sections whose
            // distribution server ID is unset, so this upload has to complete first.
            dist.Sections.ForEach(x => x.SetManualDistributionServerID(dist.ServerID.Value));
        }

        public static async Task UploadManualSections(params ManualSection[] sections)
        {
            // Sections still lacking a distribution server ID are filtered out; a null or fully
            // filtered array sends nothing and marks nothing.
            sections = sections?.Where(x => x.ManualDistributionServerID.HasValue)?.ToArray();
            if (sections != null && sections.Length > 0)
            {
                Dictionary<string, string> parameters = CreateSessionDict("setManualSection");
                // All sections are flattened into one pipe-separated string of six fields each:
                // distribution server ID, section ID, flyer count, then created, start and end
                // times in UTC to the minute. Two sections give twelve fields.
                parameters["Val"] = string.Join("|", sections.Select(x => string.Format("{0}|{1}|{2}|{3:yyyy-MM-dd HH:mm}|{4:yyyy-MM-dd HH:mm}|{5:yyyy-MM-dd HH:mm}", x.ManualDistributionServerID.Value, x.ID, x.FlyerCount, x.Created.ToUniversalTime(), x.Start.ToUniversalTime(), x.End.ToUniversalTime())).ToArray());
                await LoadJson(parameters);

                //if it makes it here without errors, the data is save and it can be marked as synchronized.
                foreach (ManualSection sec in sections)
                {
                    sec.IsSynchronized = true;
                    // SyncTime records local time, while the uploaded timestamps are UTC.
                    sec.SyncTime = DateTime.Now;
                }
            }
        }

        public static async Task UploadManualPoints(params ManualPoint[] points)
        {
            // Same filtering as UploadManualSections: points without a distribution server ID are
            // neither sent nor marked.
            points = points?.Where(x => x.ManualDistributionServerID.HasValue)?.ToArray();
            if (points != null && points.Length > 0)
            {
                // The invariant culture keeps '.' as the decimal point; a latitude of 52.12345678
                // is rounded and sent as 52.123457.
                Dictionary<string, string> parameters = CreateSessionDict("setManualPoint");
                // Four pipe-separated fields per point. The custom formats keep at most 6 decimals.
                parameters["Val"] = string.Join("|", points.Select(x => string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2:##.######}|{3:###.######}", x.ManualDistributionServerID.Value, x.Section, x.Lat, x.Lon)).ToArray());
                await LoadJson(parameters);

                //if it makes it here without errors, the data is save and it can be marked as synchronized.
                foreach (ManualPoint point in points)
                {
                    point.IsSynchronized = true;
                    // Marking happens only after LoadJson returns, so if it throws, no point in
                    // this batch is flagged as synchronized.
                    point.SyncTime = DateTime.Now;
                }
            }
        }

        public static async Task<Dictionary<int, List<InventoryTransactionItem>>> GetInventoryTransactions(IEnumerable<int> assignments)
        {
            // The assignment numbers go to the server as one comma-separated list.
            Dictionary<string, string> values = CreateSessionDict("getAssIs", string.Join(",", assignments));
            Tuple<int, InventoryTransactionItem>[] data = await LoadList(values, 10, (split, i) =>
            {
                // Ten fields per row; the two note fields come before unit and quantity in the
                // reply, while the constructor takes unit and quantity first.
                int assignment = int.Parse(split[i++]);
                int modelId = int.Parse(split[i++]);
                string itemKind = split[i++];
                string category = split[i++];
                string nameInternal = split[i++];
                string modelCode = split[i++];
                string employerNotes = split[i++];
                string employeeNote = split[i++];
                string unit = split[i++];
                decimal quantity = split[i++].ParseDecimal_DB();
                return Tuple.Create<int, InventoryTransactionItem>(assignment, new InventoryTransactionItem(modelId, itemKind, category, nameInternal, modelCode, unit, quantity, employerNotes, employeeNote));
            });
            // Items are collected under the assignment number from each row's first field; an
            // assignment with no rows gets no key.
            Dictionary<int, List<InventoryTransactionItem>> dict = new();
            foreach (Tuple<int, InventoryTransactionItem> item in data)
            {
                dict.AddToList(item.Item1, item.Item2);
            }
            return dict;
        }

        public static async Task<Dictionary<int, List<MachinaTool>>> GetMachinaTools(IEnumerable<int> assignments)
        {
            Dictionary<string, string> values = CreateSessionDict("getAssMs", string.Join(",", assignments));
            // Eleven fields per row; fields four to seven form the ToolKind, and the category and
            // maintenance state are converted with ParseEnum.
            Tuple<int, MachinaTool>[] data = await LoadList(values, 11, (split, i) =>
            {
                int assignment = int.Parse(split[i++]);
                int id = int.Parse(split[i++]);
                string code = split[i++];
                int kindID = int.Parse(split[i++]);
                string kindName = split[i++];
                string kindCode = split[i++];
                ToolCategory cat = split[i++].ParseEnum<ToolCategory>();
                string name = split[i++];
                ToolMaintenanceState state = split[i++].ParseEnum<ToolMaintenanceState>();
                string stateNotes = split[i++];
                string notes = split[i++];
                return Tuple.Create<int, MachinaTool>(assignment, new MachinaTool(id, code, new ToolKind(kindID, kindName, kindCode, cat), name, state, stateNotes, notes, null));
            });
            // Grouped by assignment as in GetInventoryTransactions.
            Dictionary<int, List<MachinaTool>> dict = new();
            foreach (Tuple<int, MachinaTool> item in data)
            {
                dict.AddToList(item.Item1, item.Item2);
            }
            return dict;
        }

        public static async Task<Dictionary<int, List<ManualInventoryMachinaObject>>> GetManualTools(IEnumerable<int> assignments)
        {
            Dictionary<string, string> values = CreateSessionDict("getAssMMs", string.Join(",", assignments));
            // Five fields per row: assignment, company name, suffix, source category and comment.
            Tuple<int, ManualInventoryMachinaObject>[] data = await LoadList(values, 5, (split, i) =>
            {
                int assignment = int.Parse(split[i++]);
                string companyName = split[i++];
                string suffix = split[i++];
                ManualInventoryMachinaObjectSourceCategory sourceCat = split[i++].ParseEnum<ManualInventoryMachinaObjectSourceCategory>();
                string comment = split[i++];
                ManualInventoryMachinaObject item = new(companyName, suffix, sourceCat, comment);
                return Tuple.Create<int, ManualInventoryMachinaObject>(assignment, item);
            });
            // Grouped by assignment as in GetInventoryTransactions.
            Dictionary<int, List<ManualInventoryMachinaObject>> dict = new();
            foreach (Tuple<int, ManualInventoryMachinaObject> item in data)
            {
                dict.AddToList(item.Item1, item.Item2);
            }
            return dict;
        }

        public static async Task UploadBatteryStates(IEnumerable<BatteryState> items)
        {
            // All states are serialized into one JSON array and sent as a single string parameter;
            // the reply's content is not used.
            JSONObject json = JSON.Array(items.Select(x => x.ToJson()).ToArray());
            Dictionary<string, string> parameters = CreateSessionDict("setBatteryStates", json.ToString());
            await LoadJson(parameters);
        }

        #endregion
    }
}
