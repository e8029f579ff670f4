/*
 * Expense kinds with implicit values 0 to 4; Travel = 0 is the default.
 */
namespace LORVAREL.Core.Values
{
    public enum ExpenseType
    {
        Travel,

        FuelMachine,
        FuelVehicle,

        Assignment,

        Other,
    }
}
