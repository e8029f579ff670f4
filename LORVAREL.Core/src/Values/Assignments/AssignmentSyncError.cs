/*
 * Flag set of sync failure reasons; several bits may be set together, and NONE = 0 means no bit is
 * set.
 */
using System;

namespace LORVAREL.Core.Values.Assignments
{
    [Flags]
    public enum AssignmentSyncError
    {
        NONE = 0x0000,
        UNKNOWN = 0x0001,
        COLLISION = 0x0002,
        NO_CONNECTION = 0x0004,
        /// <summary>
        /// BITMAP, BITMAP_NOT_FOUND and BITMAP_TOO_LARGE are separate bits, so a specific cause may
        /// appear alone or alongside BITMAP.
        /// </summary>
        BITMAP = 0x0008,
        BITMAP_NOT_FOUND = 0x0010,
        BITMAP_TOO_LARGE = 0x0020,
        COUPON = 0x0040,
        DATA = 0x0080
    }
}
