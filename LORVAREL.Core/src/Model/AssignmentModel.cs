/*
 * Collects everything needed to settle one assignment, or a team of assignments, for one office.
 * The list Assignments is the shared state, and its entry at index 0 is the root assignment. The
 * detailed-order constructor creates the root, LoadIncomplete and LoadDetails restore saved draft
 * data, and SetTeam appends the other team members' sub-assignments. Validate checks local rules,
 * and ValidateAtlasTimes replays the server's planned times plus the entered work through a
 * working-time checker. The To* methods turn the state into the records that SettleWork sends to
 * the server, saves locally and then removes from the offline store.
 */
using LORVAREL.Core.Connection;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials;
using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Materials.WorkTime;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Assignments;
using LORVAREL.Core.Values.Employee;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LORVAREL.Core.Model
{
    public class AssignmentModel
    {
        /// <summary>
        /// Tolerance in minutes below an assignment's planned Arbeitszeit, used by
        /// CheckShortageFee.
        /// </summary>
        const int ShortageThreshold = 15; // Minutes

        public Standort Office { get; }
        public int EmployeeNumber { get; }
        public int AssignmentID { get; }
        /// <summary>
        /// The getter yields null while Assignments is empty; the setter replaces index 0 or, on an
        /// empty list, appends so the root lands at index 0.
        /// </summary>
        public SubAssignment RootAssignment
        {
            get => Assignments.FirstOrDefault();
            set
            {
                // as we do not know if 0 is the correct index we have to "hardcode" this test
                if (Assignments.Count > 0)
                    Assignments[0] = value;
                else
                    Assignments.Add(value);
            }
        }
        /// <summary>
        /// Index 0 is the root; SetTeam appends the other team members after it.
        /// </summary>
        public List<SubAssignment> Assignments { get; } = new List<SubAssignment>();
        private readonly IAssignmentDB db;

        /// <summary>
        /// These count sub-assignments per tariff, so a team of two Juniors and one Profi gives 2,
        /// 0 and 1.
        /// </summary>
        public int JuniorCount => Assignments.Sum(x => x.Assignment.Tariff == Tariff.Junior ? 1 : 0);
        public int SeniorCount => Assignments.Sum(x => x.Assignment.Tariff == Tariff.Senior ? 1 : 0);
        public int ProfiCount => Assignments.Sum(x => x.Assignment.Tariff == Tariff.Profi ? 1 : 0);

        public bool IsTeam { get; set; }
        public int TeamID { get; set; }
        public string DocumentID { get; set; }
        public DateTime Date { get; set; }
        public string Customer { get; set; }
        public string Address { get; set; }
        public string Phonenumber { get; set; }
        public Gutscheincode Coupon { get; set; }
        public string WorkDescription { get; set; }
        public bool HasShortageNotice { get; set; }
        public List<DateTime> ArrivalSuggestions { get; set; } = new List<DateTime>();
        public List<TimeSpan> BreakStartSuggestions { get; set; } = new List<TimeSpan>();
        public List<TimeSpan> BreakEndSuggestions { get; set; } = new List<TimeSpan>();
        public string Tools { get; set; }
        public int Bigbags { get; set; }
        public int Bag270 { get; set; }
        public string DisposalNotes { get; set; }
        public DisposalLocation BagLocation { get; set; }
        public string Notes { get; set; }
        public GPSTuple GPS { get; set; }
        public float GPSAccuracy { get; set; }
        public string Complaints { get; set; }
        public int CustomerRating { get; set; }

        public Sign SignCustomer { get; } = new Sign();
        public Sign SignWorker { get; } = new Sign();
        public SignState SignState { get; set; }
        public DateTime SignTimeCustomer { get; set; }
        public DateTime SignTimeWorker { get; set; }

        public List<ChecklistEntry> Checklist { get; protected set; } = new List<ChecklistEntry>();
        public List<SelectedToolData> ToolSelection { get; set; } = new List<SelectedToolData>();

        /// <summary>
        /// A null db throws. Assignments stays empty here, so RootAssignment is null until
        /// something sets it.
        /// </summary>
        public AssignmentModel(IAssignmentDB db, Standort office, int employee, int assignment)
        {
            this.db = db ?? throw new ArgumentNullException(nameof(db), "Can not initialize assignment model without database");
            this.Office = office;
            this.EmployeeNumber = employee;
            this.AssignmentID = assignment;
        }

        /// <summary>
        /// Assignments is cleared first so that the new root is the only entry, at index 0.
        /// </summary>
        public AssignmentModel(IAssignmentDB db, Standort office, IAuftragDetailed assignment)
            : this(db, office, (int)assignment.Mitarbeiter.Mitarbeiternummer, assignment.Auftragsnummer)
        {
            Assignments.Clear();
            RootAssignment = new SubAssignment(assignment);
            DocumentID = assignment.Auftragsnummer.ToString();
            Date = assignment.Arbeitsdatum;
            Customer = assignment.Kunde.Name.FullName;
            // Landline and mobile are joined with a space, filtered by
            // StringHelper.IsNotNullOrWhiteSpace.
            Phonenumber = StringHelper.JoinIf(" ", StringHelper.IsNotNullOrWhiteSpace,
                assignment.TelephoneLandLine?.ToString(), assignment.TelephoneMobile?.ToString());
            Address = string.Join("\n", assignment.WorkingAddress.AllesLines);
            WorkDescription = assignment.Was;
            // The raw order checklist goes through MiscHelper.CheckListFromString, while
            // LoadIncomplete reads the stored form with CheckListFromDBString.
            Checklist = MiscHelper.CheckListFromString(assignment.Checklist);
        }

        /// <summary>
        /// Overwrites the constructor's values with a saved draft. A null item leaves the model
        /// unchanged, and null strings become empty.
        /// </summary>
        public void LoadIncomplete(IncompleteWork item)
        {
            if (item != null)
            {
                Phonenumber = item.PhoneNumber ?? ""; // app element
                WorkDescription = item.WorkDescription ?? "";
                Tools = item.Tools ?? "";
                Bag270 = item.Bag270;
                Bigbags = item.Bigbags;
                BagLocation = (DisposalLocation)item.DisposalLocation;
                DisposalNotes = item.DisposalNotes ?? "";
                Notes = item.Notes ?? "";
                Coupon = item.Coupon != null ? Gutscheincode.FromString(item.Coupon) : null; // app element
                Checklist = MiscHelper.CheckListFromDBString(item.Checklist);
                // This must follow the WorkDescription assignment, because the notice flag comes
                // from a case-insensitive search of that text.
                HasShortageNotice = WorkDescription.Contains("unterschreitungsgebühr", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Needs a root to exist. It replaces the root's breaks and work interval, and only the
        /// time of day of Start and End is kept.
        /// </summary>
        public void LoadDetails(WorkEmployeeDetails details)
        {
            if (details != null)
            {
                RootAssignment.BreakTimes.Clear();
                RootAssignment.BreakTimes.AddRange(ListBreakTimeFromString(details.BreakTimes));
                RootAssignment.WorkInterval = new TimeInterval(details.Start.TimeOfDay, details.End.TimeOfDay, true);
            }
        }

        #region Teams

        /// <summary>
        /// Throws on null. RemoveAll keeps only the entry for this model's own AssignmentID, in its
        /// position, and the loop skips that number. Repeated calls therefore do not duplicate
        /// members, and DocumentID switches to the team ID.
        /// </summary>
        public void SetTeam(int teamID, IEnumerable<IAuftragDetailed> teamAssignments)
        {
            if (teamAssignments == null)
            {
                throw new ArgumentNullException(nameof(teamAssignments));
            }

            IsTeam = true;
            TeamID = teamID;
            DocumentID = teamID.ToString();
            Assignments.RemoveAll(x => x.Assignment.Auftragsnummer != AssignmentID);
            foreach (var item in teamAssignments.Where(x => x.Auftragsnummer != AssignmentID))
            {
                Assignments.Add(new SubAssignment(item));
            }
        }

        /// <summary>
        /// Each detail is matched to the first sub-assignment with the same order number; details
        /// without a match are ignored.
        /// </summary>
        public void LoadTeamDetails(IEnumerable<WorkEmployeeDetails> details)
        {
            if (details != null && details.Count() > 0)
            {
                foreach (WorkEmployeeDetails item in details)
                {
                    SubAssignment sub = Assignments.Where(x => x.Assignment.Auftragsnummer == item.AssignmentID).FirstOrDefault();
                    if (sub != null)
                    {
                        sub.BreakTimes.Clear();
                        sub.BreakTimes.AddRange(ListBreakTimeFromString(item.BreakTimes));
                        sub.WorkInterval = new TimeInterval(item.Start.TimeOfDay, item.End.TimeOfDay, true);
                    }
                }
            }
        }
        #endregion

        public TimeSpan GetConvenientBreakTime() => GetConvenientBreakTime(RootAssignment);

        /// <summary>
        /// Starts at the work start and moves to the latest break end after it. It then adds 3h if
        /// more than 4h of work remain, or 1h if more than 2h remain. Example: work 08:00–17:00
        /// with a break 12:00–12:30 gives 12:30 plus 4.5h remaining, so 15:30; without breaks it
        /// gives 11:00. A null sub falls back to the root.
        /// </summary>
        public TimeSpan GetConvenientBreakTime(SubAssignment sub)
        {
            sub = sub ?? RootAssignment;
            TimeSpan breakStart = sub.WorkInterval.Start;
            foreach (TimeInterval item in sub.BreakTimes)
            {
                if (item.End > breakStart)
                {
                    breakStart = item.End;
                }
            }
            TimeSpan remainingWorkTime = sub.WorkInterval.End - breakStart;

            if (remainingWorkTime.TotalHours > 4)
            {
                breakStart += TimeSpan.FromHours(3);
            }
            else if (remainingWorkTime.TotalHours > 2)
            {
                breakStart += TimeSpan.FromHours(1);
            }
            return breakStart;
        }
        /// <summary>
        /// Validates dependencies that are not known to the assignment and the subassignment classes.
        /// </summary>
        /// <returns>The error object as index and enum value</returns>
        public (int index, AssignmentValidationError error) Validate()
        {
            // Checks run in a fixed order and the first failure is returned, so later problems
            // stay hidden until earlier ones are resolved.
            if (string.IsNullOrEmpty(Customer))
            {
                return (-1, AssignmentValidationError.CustomerNoName);
            }

            for (int i = 0; i < Assignments.Count; i++)
            {
                SubAssignment item = Assignments[i];
                if (string.IsNullOrEmpty(item.Assignment.Mitarbeiter.Name))
                {
                    return (i, AssignmentValidationError.EmployeeNoName);
                }

                // checks vs breaks
                for (int j = 0; j < item.BreakTimes.Count; j++)
                {
                    TimeInterval b1 = item.BreakTimes[j];
                    // A break may touch the work start or end but not reach outside it.
                    if (b1.Start < item.WorkInterval.Start || b1.End > item.WorkInterval.End)
                    {
                        return (i, AssignmentValidationError.BreakOutOfBounds);
                    }
                    // Only pairs with k > j are compared, so each pair of breaks is tested once.
                    for (int k = j + 1; k < item.BreakTimes.Count; k++)
                    {
                        if (TimeInterval.OverlapsOpen(b1, item.BreakTimes[k]))
                        {
                            return (i, AssignmentValidationError.BreakCollision);
                        }
                    }
                }

                TimeSpan totalWork = item.TotalWorkTime;
                TimeSpan totalBreaks = item.TotalBreakTime;
                // The 9h rule is tested before the 6h rule, so 9.5h of work with a 35-minute break
                // reports BreakNotLongEnough9.
                if (totalWork > TimeSpan.FromHours(10))
                {
                    return (i, AssignmentValidationError.WorkTooLong);
                }

                if (totalWork > TimeSpan.FromHours(9) && totalBreaks < TimeSpan.FromMinutes(45))
                {
                    return (i, AssignmentValidationError.BreakNotLongEnough9);
                }

                if (totalWork > TimeSpan.FromHours(6) && totalBreaks < TimeSpan.FromMinutes(30))
                {
                    return (i, AssignmentValidationError.BreakNotLongEnough6);
                }
            }

            // An empty Tools string means the tool list was never confirmed.
            if (string.IsNullOrEmpty(Tools))
            {
                return (-1, AssignmentValidationError.ToolsNotConfirmed);
            }

            if (Bigbags < 0 || Bag270 < 0)
            {
                return (-1, AssignmentValidationError.NegativeDisposalBags);
            }

            // Bags require a location. A location without bags is allowed only when DisposalNotes
            // explain it.
            if ((Bigbags > 0 || Bag270 > 0) && BagLocation == DisposalLocation.NONE)
            {
                return (-1, AssignmentValidationError.NoDisposalLocation);
            }

            if ((Bigbags == 0 && Bag270 == 0) && BagLocation != DisposalLocation.NONE && string.IsNullOrWhiteSpace(DisposalNotes))
            {
                return (-1, AssignmentValidationError.NoBagsButDisposalLocation);
            }

            return (-1, AssignmentValidationError.None);
        }

        /// <summary>
        /// Fetches the estimated times for the root order, keyed by employee number. For each
        /// sub-assignment it takes that employee's Atlas-type planned intervals sorted by start, or
        /// none when the key is missing. It adds the entered work split around the breaks and
        /// collects one error per failing employee.
        /// </summary>
        public async Task<List<SettlementErrorDetails>> ValidateAtlasTimes()
        {
            var dict = await LORVARELConnection.GetEstimatedWorkTime(this.RootAssignment.Assignment.Auftragsnummer);
            var errorList = new List<SettlementErrorDetails>();
            foreach (var sub in Assignments)
            {
                var list = dict.TryGetValue((int)sub.Assignment.Mitarbeiter.Mitarbeiternummer, out var raw) ?
                    raw.Where(x => x.TimeType == PlannedTimeType.Atlas).OrderBy(x => x.Start).Select(x => new TimeInterval(x.Start, x.End, true)).ToList() :
                    new List<TimeInterval>();
                var workIntervals = TimeIntervalHelper.Breakup(sub.WorkInterval, sub.BreakTimes);
                list.AddRange(workIntervals);
                var error = ValidateAtlasTimes((int)sub.Assignment.Mitarbeiter.Mitarbeiternummer, list);
                if (error != null)
                    errorList.Add(error);
            }
            return errorList;
        }

        /// <summary>
        /// Merges overlapping intervals and then replays them as start/stop stamps under the ArbZG
        /// rule set. It returns the first obstacle found, or null when every interval passes.
        /// </summary>
        public static SettlementErrorDetails ValidateAtlasTimes(int employee, List<TimeInterval> intervals)
        {
            intervals = TimeIntervalHelper.MergeOverlapsFixed(intervals);
            // Easier to operate on the time stamps rather than a timeinterval
            var DATASET = TimeRecordingChecker_DataSet.ArbZG;
            var algo = new TimeRecordingChecker_Algorithm(DATASET);
            var record = new TimeRecording(null, null, null);
            foreach (var interval in intervals)
            {
                // Today's date only anchors the times of day as comparable timestamps.
                DateTimeOffset start = new DateTimeOffset(DateTime.Today.Add(interval.Start));
                DateTimeOffset end = new DateTimeOffset(DateTime.Today.Add(interval.End));
                // Moving the start by one second keeps it distinct from the previous stamp when an
                // interval starts exactly where the last one ended.
                if (record.LastStamp == start) // should only happen on midnight
                {
                    start = start.AddSeconds(1);
                }
                TimeRecordingObstacle start_obstacle = algo.IsAllowedToStartRecording(record, start, null, out var s_backtrack);
                if (start_obstacle != null)
                {
                    // The error carries the last recorded stamp, or DateTimeOffset.MinValue when
                    // nothing has been recorded yet.
                    return new SettlementErrorDetails(employee, true, start_obstacle, record.LastStamp.GetValueOrDefault(DateTimeOffset.MinValue), s_backtrack);
                }

                record.AddPoint(start);
                TimeRecordingObstacle end_obstacle = algo.IsBreakOrStopRequired(record, end, out var b_timestamp);
                if (end_obstacle != null)
                {
                    // A break or stop strictly inside this interval is recorded as the cut-off
                    // point. Otherwise the interval is accepted up to its end.
                    if (b_timestamp != end && b_timestamp > start)
                    {
                        // kompletten Arbeitstag speichern
                        record.AddPoint(b_timestamp);
                        // This probes one second after the cut-off, and a LongWorkDay cause found
                        // there is reported in place of the break obstacle.
                        var temp_obstacle = algo.IsAllowedToStartRecording(record, b_timestamp.AddSeconds(1), null, out var b_backtrack);
                        if (temp_obstacle?.CauseType == TimeRecordingObstacle.ObstacleType.LongWorkDay)
                        {
                            return new SettlementErrorDetails(employee, false, temp_obstacle, b_timestamp, b_backtrack);
                        }
                        else
                        {
                            return new SettlementErrorDetails(employee, false, end_obstacle, b_timestamp, b_backtrack);
                        }
                    }
                }
                record.AddPoint(end);
            }
            return null;
        }

        /// <summary>
        /// Server settlement comes first. If it throws, the local save and the removal of the
        /// offline copy are both skipped.
        /// </summary>
        public async Task SettleWork(CompleteWork complete, List<WorkEmployeeDetails> details, ArtikelListe articles, bool isBackground)
        {
            await LORVARELConnection.SettleWork(complete, details, articles, isBackground);
            await db.Save(complete);
            await db.DeleteOfflineAssignment(complete.AssignmentID);
        }

        #region Conversions

        /// <summary>
        /// Takes its order, customer and employee data from the root. The checklist uses the DB
        /// string form that LoadIncomplete reads back.
        /// </summary>
        public IncompleteWork ToIncompleteWork()
        {
            IncompleteWork obj = new IncompleteWork
            {
                DocumentID = DocumentID,
                AssignmentID = RootAssignment.Assignment.Auftragsnummer,
                Customer = RootAssignment.Assignment.Kunde.Kundennummer.Number,
                OfficeID = Office.Standortnummer,
                EmployeeNumber = RootAssignment.Assignment.Mitarbeiter.Mitarbeiternummer.ToInt(),
                PhoneNumber = Phonenumber,
                WorkDescription = WorkDescription,
                Tools = Tools,
                Bag270 = Bag270,
                Bigbags = Bigbags,
                DisposalLocation = (int)BagLocation,
                DisposalNotes = DisposalNotes,
                Notes = Notes,
                Coupon = Coupon?.ToEasyToReadString('-'),
                Checklist = MiscHelper.CheckListToDBString(Checklist)
            };
            return obj;
        }

        /// <summary>
        /// Extends the incomplete record with rating, signatures and GPS, stamped with local time.
        /// Both synchronization flags start as false.
        /// </summary>
        public CompleteWork ToCompleteWork()
        {
            CompleteWork obj = new CompleteWork(ToIncompleteWork())
            {
                Created = DateTime.Now,
                SettleForMultiple = IsTeam,
                CustomerRating = CustomerRating,
                Complaints = Complaints,
                SignState = (int)SignState,
                SignCustomer = SignTimeCustomer,
                SignWorker = SignTimeWorker,
                Lat = GPS.Lat,
                Lon = GPS.Lon,
                GPSPrecision = GPSAccuracy,
                SynchronizedAssignment = false,
                SynchronizedBitmap = false,
            };
            return obj;
        }

        /// <summary>
        /// A team yields one record per sub-assignment with TeamIndex equal to its list position,
        /// and a single assignment yields only the root with index 0. Start and End combine the
        /// assignment date with the entered times. isComplete is stored as IsPartOfTeam.
        /// </summary>
        public List<WorkEmployeeDetails> ToEmployeeDetails(bool isComplete)
        {
            var result = new List<WorkEmployeeDetails>();
            if (IsTeam)
            {
                for (int i = 0; i < Assignments.Count; i++)
                {
                    SubAssignment item = Assignments[i];
                    WorkEmployeeDetails details = new WorkEmployeeDetails
                    {
                        DocumentID = DocumentID,
                        AssignmentID = item.Assignment.Auftragsnummer,
                        EmployeeID = (int)item.Assignment.Mitarbeiter.Mitarbeiternummer,
                        TeamIndex = i,
                        EmployeeName = item.Assignment.Mitarbeiter.Name,
                        Tariff = (int)item.Assignment.Tariff,
                        Start = item.Assignment.Arbeitsdatum.Date + item.WorkInterval.Start,
                        End = item.Assignment.Arbeitsdatum.Date + item.WorkInterval.End,
                        BreakTimes = ListBreakTimeToString(item.BreakTimes),
                        IsPartOfTeam = isComplete,
                        Force = item.Force
                    };
                    result.Add(details);
                }
            }
            else
            {
                result.Add(new WorkEmployeeDetails
                {
                    DocumentID = DocumentID,
                    AssignmentID = RootAssignment.Assignment.Auftragsnummer,
                    EmployeeID = (int)RootAssignment.Assignment.Mitarbeiter.Mitarbeiternummer,
                    TeamIndex = 0,
                    EmployeeName = RootAssignment.Assignment.Mitarbeiter.Name,
                    Tariff = (int)RootAssignment.Assignment.Tariff,
                    Start = RootAssignment.Assignment.Arbeitsdatum.Date + RootAssignment.WorkInterval.Start,
                    End = RootAssignment.Assignment.Arbeitsdatum.Date + RootAssignment.WorkInterval.End,
                    BreakTimes = ListBreakTimeToString(RootAssignment.BreakTimes),
                    IsPartOfTeam = isComplete,
                    Force = RootAssignment.Force
                });
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Arbeitszeit is read as minutes. Example: 120 planned gives a limit of 105 minutes, so
        /// 100 worked qualifies unless a shortage notice already exists.
        /// </summary>
        public bool CheckShortageFee()
        {
            return !HasShortageNotice && Assignments.All(x => x.TotalWorkTime <= TimeSpan.FromMinutes(x.Assignment.Arbeitszeit - ShortageThreshold));
        }

        #region IMPORTS

        /// <summary>
        /// The expected format is "startTicks,endTicks" pairs separated by ';'. A break 12:00–12:30
        /// is stored as "432000000000,450000000000". A non-numeric value makes long.Parse throw,
        /// and a pair missing its end throws on entry[1].
        /// </summary>
        public static List<TimeInterval> ListBreakTimeFromString(string listString)
        {
            var result = new List<TimeInterval>();
            string[] strings = StringHelper.SplitExceptEmpty(listString, ';');
            foreach (var item in strings)
            {
                string[] entry = StringHelper.SplitExceptEmpty(item, ',');
                var start = TimeSpan.FromTicks(long.Parse(entry[0]));
                var end = TimeSpan.FromTicks(long.Parse(entry[1]));
                result.Add(new TimeInterval(start, end, true));
            }
            return result;
        }

        /// <summary>
        /// Inverse of ListBreakTimeFromString: it writes ticks in the same order and separators.
        /// </summary>
        public static string ListBreakTimeToString(List<TimeInterval> list)
        {
            return string.Join(";", list.Select(x => $"{x.Start.Ticks},{x.End.Ticks}"));
        }

        /// <summary>
        /// With whitespace input the list is empty. Otherwise every unnumbered line becomes an
        /// entry in the INTERMEDIATE state.
        /// </summary>
        List<ChecklistEntry> CheckListFromString(string checklist)
        {
            var result = new List<ChecklistEntry>();
            if (!String.IsNullOrWhiteSpace(checklist))
            {
                var lines = SplitChecklistIntoArray(checklist, false);
                foreach (var line in lines)
                {
                    result.Add(new ChecklistEntry(line, TriState.INTERMEDIATE));
                }
            }
            return result;
        }

        /// <summary>
        /// Throws on null or empty input; the numbered lines are joined with the platform newline.
        /// </summary>
        string SplitIntoLinesChecklistWithNumbers(string checklist, bool addNumbers = true)
        {
            if (String.IsNullOrEmpty(checklist))
                throw new ArgumentException("Checklist cannot be null or empty");

            return string.Join(Environment.NewLine, SplitChecklistIntoArray(checklist, addNumbers));
        }

        /// <summary>
        /// Lines are separated by vertical tabs, and leading horizontal tabs set the depth, capped
        /// at three levels. The lines "A", "\tB", "\tC", "D" and four tabs then "E" become "1. A",
        /// "1.1. B", "1.2. C", "2. D" and "2.0.1. E". When addNumbers is false the array comes back
        /// with its original untrimmed lines.
        /// </summary>
        private string[] SplitChecklistIntoArray(string checklist, bool addNumbers = true)
        {
            const char VERTICAL_TAB = '\u000B';
            const char HorizontalTab = '\u0009';
            const int MAX_COUNT = 3;
            int[] whitespaces = new int[MAX_COUNT];

            var all_lines = checklist.Split(VERTICAL_TAB);
            for (int i = 0; i < all_lines.Length; i++)
            {
                string line = all_lines[i];

                // Count leading tabs
                int n_tabs = 0;
                for (int j = 0; j < line.Length; j++)
                {
                    // only actual whitespace is removed by trim anyway so no check for tabs required
                    if (!Char.IsWhiteSpace(line[j]))
                        break;
                    if (line[j] == HorizontalTab)
                        n_tabs++;
                }
                // only supports three layers, so we only count up to 3
                int index = Math.Min(MAX_COUNT - 1, n_tabs);
                // remove old tabs
                line = line.Trim().Replace("\r", "").Replace("\n", " ");
                // whitespaces holds one running counter per depth; the current level's counter is
                // incremented here.
                whitespaces[index]++;
                if (addNumbers)
                {
                    string count = string.Join(".", whitespaces.Take(index + 1));
                    all_lines[i] = $"{count}. {line}";
                }
                // Deeper counters restart at zero, so a new top-level item begins its
                // sub-numbering at 1 again.
                for (int j = index + 1; j < whitespaces.Length; j++)
                {
                    whitespaces[j] = 0;
                }
            }
            return all_lines;
        }
        #endregion
    }
}
