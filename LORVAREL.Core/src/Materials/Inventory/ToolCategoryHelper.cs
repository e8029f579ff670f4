/*
 * Turns the three tool categories into German labels, in long and short forms, and lists them in a
 * fixed order.
 */
namespace LORVAREL.Core.Materials.Inventory
{
    public static class ToolCategoryHelper
    {
        public static string Display(this ToolCategory category)
        {
            switch(category)
            {
                case ToolCategory.Vehicle:
                    return "KFZ";
                case ToolCategory.Machinery:
                    return "Maschinen";
                case ToolCategory.NonMachinery:
                    return "Werkzeuge";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Vehicle keeps the same short form as its long label; the other two are cut to one
        /// letter.
        /// </summary>
        public static string DisplayShort(this ToolCategory category)
        {
            switch (category)
            {
                case ToolCategory.Vehicle:
                    return "KFZ";
                case ToolCategory.Machinery:
                    return "M";
                case ToolCategory.NonMachinery:
                    return "W";
                // Unknown values get an empty string.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Fixed order Vehicle, Machinery, NonMachinery.
        /// </summary>
        public static ToolCategory[] All { get; } = new ToolCategory[] { ToolCategory.Vehicle, ToolCategory.Machinery, ToolCategory.NonMachinery };

    }
}
