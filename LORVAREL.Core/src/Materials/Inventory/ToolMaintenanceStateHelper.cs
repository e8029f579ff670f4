/*
 * Turns the three tool maintenance states into German labels and lists them in a fixed order.
 */
namespace LORVAREL.Core.Materials.Inventory
{
    public static class ToolMaintenanceStateHelper
    {
        public static string Display(this ToolMaintenanceState state)
        {
            switch (state)
            {
                case ToolMaintenanceState.Active:
                    return "Aktiv";
                case ToolMaintenanceState.Damaged:
                    return "Beschädigt";
                case ToolMaintenanceState.Inactive:
                    return "Inaktiv";
                // Unknown values get an empty string.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Fixed order Active, Damaged, Inactive.
        /// </summary>
        public static ToolMaintenanceState[] All { get; } = new ToolMaintenanceState[] { ToolMaintenanceState.Active, ToolMaintenanceState.Damaged, ToolMaintenanceState.Inactive };
    }
}
