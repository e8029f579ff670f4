/*
 * Lists the 16 state flags and 17 holiday flags as single-bit values, which GermanHoliday loops
 * over to build its tables.
 */
namespace LORVAREL.Core.Util.Holiday
{
    public static class GermanUtil
    {
        public const int StateCount = 16;
        public const int HolidayCount = 17;

        public static GermanStateEnum[] AllStates()
        {
            var stateArray = new GermanStateEnum[StateCount];
            for (int i = 0; i < StateCount; i++)
            {
                // Bit i for i from 0 to 15. This works only if each state in the enum has exactly
                // one of these bits; holidays use bits 0 to 16 the same way.
                stateArray[i] = (GermanStateEnum) (1 << i);
            }

            return stateArray;
        }
        
        public static GermanHolidayEnum[] AllHolidays()
        {
            var holidayArray = new GermanHolidayEnum[HolidayCount];
            for (int i = 0; i < HolidayCount; i++)
            {
                holidayArray[i] = (GermanHolidayEnum) (1 << i);
            }

            return holidayArray;
        }
    }
}
