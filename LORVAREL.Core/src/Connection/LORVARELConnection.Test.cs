/*
 * Returns two independent random optional values after a 100 ms delay, each null or between 0.0
 * and 5.0.
 */
using System;
using LORVAREL.Core.Util;

namespace LORVAREL.Core.Connection
{
    public static partial class LORVARELConnection
    {
        public static async System.Threading.Tasks.Task<Tuple<double?, double?>> Test()
        {
            await System.Threading.Tasks.Task.Delay(100);
            var random = new Random();
            var odds = random.Next(70);
            // Draws of 51 to 69 give null; a draw of 37 gives 3.7.
            var x = odds > 50 ? (double?)null : odds  / 10d;
            var odds2 = random.Next(70);
            var z = odds2 > 50 ? (double?)null : odds2 / 10d;
            return Tuple.Create(x, z);
        }
    }
}
