/*
 * Distinguishes arrival, break start and break end times; implicit values 0 to 2 in declaration
 * order.
 */
namespace LORVAREL.Core.Values.Assignments
{
    public enum AssignmentTimeKind
    {
        Arrival,
        BreakStart,
        BreakEnd
    }
}
