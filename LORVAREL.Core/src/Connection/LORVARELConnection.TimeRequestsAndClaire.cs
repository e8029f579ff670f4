/*
 * Turns server commands for work days, additional time requests and Claire files into typed
 * objects, and flattens quote item trees for upload. Each call builds its parameters with
 * WebClient.CreateSessionDict from a command name and values. List calls pass WebClient.LoadList a
 * per-row field count and a parser lambda that reads fields in a fixed order by advancing the
 * shared index i. Sending or revoking a time request changes the passed object only after the
 * server call returns. Claire keeps tag utilities in a static field, and maps each file version to
 * its own local cache path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials;
using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Materials.Cloud;
using LORVAREL.Core.Materials.FlyerDistribution;
using LORVAREL.Core.Materials.Inventory;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Materials.Phone;
using LORVAREL.Core.Materials.WorkTime;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Address;
using LORVAREL.Core.Values.Assignments;
using LORVAREL.Core.Values.FlyerDistribution;
using LORVAREL.Core.Values.Newsfeed;
using SQLite;

namespace LORVAREL.Core.Connection
{
  public static partial class LORVARELConnection
  {
    #region  Work Time

    /// <summary>
    /// Loads available work days from the given office, from either specific user or all users.
    /// </summary>
    public static Task<AvailableDayData[]> GetAvailableDays(Standort office, bool forAll)
    {
      // The office is not sent to the server. It is only copied into each result's Office field,
      // and forAll is the only extra value passed.
      var parameters = WebClient.CreateSessionDict("getWICW", forAll);

      // The lambda consumes exactly nine fields per row, which matches the count 9. Adding or
      // reordering a read shifts every later field, so the count and the reads must change
      // together.
      return WebClient.LoadList(
        parameters, 9,
        (split, i) =>
        {
          int user = int.Parse(split[i++]);
          var date = Converter.MySQLDateToDateTime(split[i++]).Date;
          var timeFrom = Converter.MySQLTimeToTimeSpanNull(split[i++]);
          var timeTo = Converter.MySQLTimeToTimeSpanNull(split[i++]);
          // Both times must be present and the end must be after the start. For example, 08:00 to
          // 16:00 gives 8 hours, so the day counts as synchronized. 16:00 to 08:00, or a missing
          // end, gives false.
          bool coreSync = (timeFrom.HasValue && timeTo.HasValue && (timeTo - timeFrom) > TimeSpan.Zero);
          bool isClaireImport = split[i++].Trim() == "1";
          bool isDeleted = split[i++].Trim() == "1";
          string comment = split[i++];
          var li_time = Converter.MySQLDateToDateTimeNull(split[i++]);
          string li_user = split[i++].Trim();

          // When a time is missing, Start and End fall back to zero. IsActive is set to the same
          // value as IsSynchronized.
          var newData = new AvailableDayData
          {
            Office = office.Standortnummer,
            User = user,
            Date = date,
            Start = timeFrom ?? TimeSpan.Zero,
            End = timeTo ?? TimeSpan.Zero,
            IsSynchronized = coreSync,
            IsActive = coreSync,
          };

          return newData;
        });
    }

    /// <summary>
    /// Loads all additional time requests from the given office, either for a single user, or all users.
    /// </summary>
    public static Task<AdditionalTimeData[]> GetAdditionalTimeRequests(Standort office, bool loadAll)
    {
      // When loadAll is false, no flag is passed at all, rather than an explicit false.
      var parameters = loadAll ?
        WebClient.CreateSessionDict("getATReq", loadAll) :
        WebClient.CreateSessionDict("getATReq");

      // The 21 fields include two positions that are read past without being stored: the one after
      // the creation time and the one after the notes.
      return WebClient.LoadList(
        parameters, 21,
        (split, i) =>
        {
          int serverID = int.Parse(split[i++]);
          int user = int.Parse(split[i++]);
          var timeCreated = Converter.MySQLDateToDateTime(split[i++]);
          i++; // added time
          var dateFrom = Converter.MySQLDateToDateTime(split[i++]);
          var timeFrom = Converter.MySQLTimeToTimeSpanNull(split[i++]) ?? TimeSpan.Zero;
          var timeTo = Converter.MySQLTimeToTimeSpanNull(split[i++]) ?? TimeSpan.Zero;
          int categoryID = int.Parse(split[i++]);
          int subcategoryID = int.Parse(split[i++]);

          // first break specification
          var break1From = Converter.MySQLTimeToTimeSpanNull(split[i++]);
          var break1To = Converter.MySQLTimeToTimeSpanNull(split[i++]);

          // second break specification
          var break2From = Converter.MySQLTimeToTimeSpanNull(split[i++]);
          var break2To = Converter.MySQLTimeToTimeSpanNull(split[i++]);

          string reason = split[i++];
          string assignments = split[i++];
          string customers = split[i++];
          // The status text is parsed into the enum, so the server's values must match the enum
          // member names.
          var status = Converter.ParseEnum<AtlasTimeRequestStatus>(split[i++]);
          string notes = split[i++];
          // This skips one column, which is still counted in the 21 fields.
          i++;
          var lastChangeTime = Converter.MySQLDateToDateTimeNull(split[i++]);
          // ParseInt yields a nullable int, so a request with no last-change user keeps
          // LastChangeUser as null.
          int? lastChangeUser = Converter.ParseInt(split[i++]);

          var request = new AdditionalTimeData
          {
            ServerID = serverID,
            Office = office.Standortnummer,
            User = user,
            RequestTime = timeCreated,
            Date = dateFrom,
            Start = timeFrom,
            End = timeTo,
            CategoryInt = categoryID,
            SubcategoryInt = subcategoryID,
            Reason = reason,
            Assignments = assignments,
            Customers = customers,
            Status = status,
            LastChangeTime = lastChangeTime,
            LastChangeUser = lastChangeUser,
            Notes = notes,
          };

          // "optional" fields - are merged together into end request
          if (break1From.HasValue && break1To.HasValue)
          {
            // A break is added only when both of its ends are present. For example, break1From
            // 12:00 with no break1To adds no break, and the second pair is still checked on its
            // own.
            request.Breaks.Add(new AdditionalTimeBreak
            {
              Start = break1From.Value,
              End = break1To.Value,
            });
          }
          if (break2From.HasValue && break2To.HasValue)
          {
            request.Breaks.Add(new AdditionalTimeBreak
            {
              Start = break2From.Value,
              End = break2To.Value,
            });
          }

          return request;
        });
    }

    /// <summary>
    /// Uploads the given work time request to the webserver.
    /// </summary>
    public static async Task SendAdditionalTimeRequest(AdditionalTimeData data)
    {
      // Only the first two breaks are sent as separate values. With no breaks, both are null, and
      // their four start and end values go as null DateTimes.
      var b1 = data.Breaks.Count > 0 ? data.Breaks[0] : null;
      var b2 = data.Breaks.Count > 1 ? data.Breaks[1] : null;

      // Each time of day is added to Date to form a full DateTime. For example, Date at midnight
      // plus a Start of 08:30 gives that day at 08:30.
      var parameters = WebClient.CreateSessionDict(
        "setATReq", data.User, data.Assignments, data.Customers,
        data.RequestTime, data.Date + data.Start, data.Date + data.End, data.CategoryInt, data.SubcategoryInt,
        (b1 != null) ? (data.Date + b1.Start) : (DateTime?)null,
        (b1 != null) ? (data.Date + b1.End) : (DateTime?)null,
        (b2 != null) ? (data.Date + b2.Start) : (DateTime?)null,
        (b2 != null) ? (data.Date + b2.End) : (DateTime?)null, data.Reason);

      // Add a list of all breaks as comma-divided pairs
      parameters["breaks"] = WebClient.Encode(data.Breaks.Select(x => $"{x.Start},{x.End}").ToArray());

      // request producing JSON response
      parameters["format"] = "json";
      // The format entry asks for a JSON reply, which is parsed below to get the new server ID.
      string result = await WebClient.Load(parameters);

      var json = WebClient.ParseJson(result);
      if (json == null || json.IsNull)
        throw new ServerException(InternalErrors.ServerResponseIncomplete, "Server ID for worktime request missing");

      // ServerID and Status are written only after a non-null reply. If the load or the check
      // throws, the passed data keeps its previous values.
      data.ServerID = json.Int;
      data.Status = AtlasTimeRequestStatus.Pending;
    }

    /// <summary>
    /// Revokes the given additional time request.
    /// </summary>
    public static async Task RevokeAdditionalTimeRequest(AdditionalTimeData data)
    {
      // The status is sent as its enum name string, alongside the request's server ID.
      await WebClient.Load(WebClient.CreateSessionDict("setATReq2", data.ServerID, AtlasTimeRequestStatus.Withdrawn.ToString()));

      // The local status changes only if the load completes without throwing.
      data.Status = AtlasTimeRequestStatus.Withdrawn;
    }

    #endregion

    #region Claire

    public static class Claire
    {
      /// <summary>
      /// This field holds the tag utilities built once from the server's tag list. GetUtils reuses
      /// it for as long as it is not null.
      /// </summary>
      internal static ClaireUtils utils;

      /// <summary>
      /// The first call, when utils is null, loads every tag definition and builds the utilities.
      /// Later calls return the same instance without another request.
      /// </summary>
      public static async Task<ClaireUtils> GetUtils()
      {
        if (utils == null)
        {
          FileTagDefinition[] tags = await GetAllTags();
          utils = new ClaireUtils(tags);
        }

        return utils;
      }

      public static Task<FileTagDefinition[]> GetAllTags()
      {
        var parameters = WebClient.CreateSessionDict("ccGetTagT");

        // Each tag row has three fields: id, name and value type. The value type is upper-cased
        // before the enum parse, so lower-case server text still matches.
        return WebClient.LoadList(
          parameters, 3,
          (split, i) =>
          new FileTagDefinition(
            int.Parse(split[i++]),
            split[i++],
            Converter.ParseEnum<TagValueType>(split[i++].ToUpperInvariant())));
      }

      public static String GetCachedFilePath(FileDefinition file, bool thumbnail)
      {
        return GetCachedFilePath(file.FileGuid, file.FileVersion, thumbnail);
      }

      public static String GetCachedFilePath(Guid id, int version, bool thumbnail)
      {
        var storagePath = StorageManager
          .GetDirectory(StorageDirectory.Claire).FullName;
        // The file name combines the guid, the version and an optional thumbnail suffix. For
        // example, version 3 as a thumbnail gives "<guid>-v3-th". A new version therefore never
        // reuses an older cached file.
        return Path.Combine(storagePath, id + "-v" + version + (thumbnail ? "-th" : ""));
      }

      public static Task<Tuple<int, FileDefinition[]>> QueryFile(string queryString, int offset, int maxPerPage)
      {
        // calls a stored procedure that returns two results: total count, and actual result set
        var parameters = WebClient.CreateSessionDict("ccQueryF", queryString, offset, maxPerPage);

        // The first result set has one field per row, parsed as the total count. The second result
        // set has 13 fields per file row, within the page set by offset and maxPerPage.
        return WebClient.LoadList(
          parameters, 1, (split, i) => int.Parse(split[i]), 13,
          (split, i) =>
          {
            Guid guid = Guid.Parse(split[i++]);
            string name = split[i++];
            // hasThumbnail is true only for "1", while deleted is true for any value other than "0".
            bool hasThumbnail = split[i++] == "1";
            long length = long.Parse(split[i++]);
            bool deleted = split[i++] != "0";
            string notes = split[i++];
            int fileVersion = int.Parse(split[i++]);
            int metaVersion = int.Parse(split[i++]);
            int creator = int.Parse(split[i++]);
            DateTime creationTime = Converter.MySQLDateToDateTime(split[i++]);
            int lastUser = int.Parse(split[i++]);
            DateTime lastUploadTime = Converter.MySQLDateToDateTime(split[i++]);
            string tags = split[i++];
            return new FileDefinition(guid, name, hasThumbnail, length, deleted, notes, fileVersion, metaVersion, creator, creationTime, lastUser, lastUploadTime, tags);
          });
      }

      public static Task<byte[]> DownloadFile(Guid fileGuid, bool isThumbnail)
      {
        var parameters = WebClient.CreateSessionDict("ccDownF", fileGuid.ToString(), isThumbnail);

        return WebClient.LoadFile(parameters);
      }

      public static async Task<byte[]> DownloadIfNotCached(FileDefinition file, bool thumbnail)
      {
        var path = GetCachedFilePath(file, thumbnail);
        // A cached file is returned from disk. Otherwise the bytes are downloaded and returned,
        // but this method does not write them to the cache path.
        if (File.Exists(path))
          return File.ReadAllBytes(path);

        return await DownloadFile(file.FileGuid, thumbnail);
      }

      public static async Task<Guid> CreateFile(string tagpath, string filename, string fileNotes, FileInfo fileInfo)
      {
        var file = new FileData(fileInfo, filename);
        var values = WebClient.CreateSessionDict("ccCreateF", fileNotes, tagpath);

        string result = await WebClient.SendFileLegacyAsync(values, file);
        // The split stops at the first '|', so for a reply "<prefix>|<guid>" the second part is
        // taken as the guid text.
        var split = result?.Split(new[] { '|' }, 2);
        // result is checked for null before split.Length is read, which keeps the null-conditional
        // split from being dereferenced. A reply without '|' yields one part and is rejected.
        if (result == null || split.Length <= 1)
          throw new ServerException(InternalErrors.BadServerResponse, "Server returned empty claire ID");

        // get Guid from line
        if (Guid.TryParse(split[1], out var guid))
          return guid;

        throw new ServerException(InternalErrors.BadServerResponse, "Server did not return correct Guid: " + result);
      }

      public static async Task UploadFile(Guid fileGuid, FileInfo fileInfo)
      {
        // The file is sent as a single entry named "file", under the session values for the given
        // guid.
        var files = new[] { new FileData(fileInfo, "file") };
        var values = WebClient.CreateSessionDict("ccUplF", fileGuid);

        string result = await WebClient.SendFilesLegacyAsync(values, files);
        if (result == null)
          throw new ServerException(InternalErrors.BadServerResponse,
                                    $"Empty server response");
        // Any reply beginning with "false" counts as a failed upload, and the full reply text
        // becomes the exception message.
        if (result.StartsWith("false"))
          throw new ServerException(InternalErrors.FileUploadUnsuccessful, result);
      }

      public static async Task UpdateMetaInfo(Guid fileGuid, string newFileName, string newTags, string newNotes)
      {
        // build param string
        var dict = new Dictionary<string, JSONObject> { ["g"] = JSONObject.FromString(fileGuid.ToString()) };

        // A null argument leaves that field unchanged and is left out of the JSON. An empty string
        // is not null, so it is still sent.
        if (newFileName != null)
          dict["f"] = JSONObject.FromString(newFileName);
        if (newTags != null)
          dict["t"] = JSONObject.FromString(newTags);
        if (newNotes != null)
          dict["n"] = JSONObject.FromString(newNotes);

        // When only the guid key is present, there is nothing to change, so no request is made.
        if (dict.Count == 1)
          return;

        var param = JSONObject.FromMap(dict);

        // The map is serialized with ToJson(false) and passed as the single value of the command.
        await WebClient.Load(
          WebClient.CreateSessionDict("ccUpdFM", param.ToJson(false)));

      }

      public static Task DeleteFile(Guid fileGuid)
      {
        // The load task is returned without awaiting it, so any failure surfaces when the caller
        // awaits.
        return WebClient.Load(
          WebClient.CreateSessionDict("ccDelF", fileGuid));
      }
    }

    #endregion

    #region Internal

    /// <summary>
    /// This writes 13 fields per item and appends the items' children recursively after them,
    /// depth-first. myindex is shared across the whole walk through ref and ends one past the last
    /// place used.
    /// </summary>
    internal static IEnumerable<string> SerializeQuoteItem(ref int myindex, int parent, QuoteTaskItem x)
    {
      // There are thirteen fields per item. Text values go through the special-character encoding,
      // numbers go through the database string conversion, flags become "1" or "0", and the
      // parent's place comes last. A missing internal item sends a null ID.
      var Output = new List<string> {
        KodierungsHelper.EncodeSpecialLORVARELChars(x.ItemIndex),
        WebClient.ConvertObjectToDBString(x.InternalItem?.ID),
        KodierungsHelper.EncodeSpecialLORVARELChars(x.QuoteName),
        WebClient.ConvertObjectToDBString(x.Quantity),
        KodierungsHelper.EncodeSpecialLORVARELChars(x.Unit),
        WebClient.ConvertObjectToDBString(x.SinglePrice),
        WebClient.ConvertObjectToDBString(x.TaxFactor),
        WebClient.ConvertObjectToDBString(x.PriceSum),
        x.IsText ? "1" : "0",
        x.IsSplitter ? "1" : "0",
        KodierungsHelper.EncodeSpecialLORVARELChars(x.Notes),
        x.LinkToChildrenSum ? "1" : "0",
        $"{parent}"
      };

      // The item takes its 1-based place in the flat list before its children are written, so
      // each child names the place of its parent, as ParseQuoteTaskItemExtened reads it.
      int current = myindex++;
      // Children are serialized after the item itself, each with this item's place as its parent.
      // For example, starting with myindex at 1, a root A with children B and C gives A place 1, B
      // place 2 with parent 1, and C place 3 with parent 1. myindex ends at 4, and the output
      // holds 39 strings.
      if (x.Children != null && x.Children.Count > 0)
      {
        foreach (var child in x.Children)
          Output.AddRange(SerializeQuoteItem(ref myindex, current, child));
      }

      // The list holds this item's fields first, followed by all of its descendants in depth-first
      // order.
      return Output;
    }
    #endregion
  }
}
