using LORVAREL.Core.Util;

namespace LORVAREL.Core.Values.Employee
{
    /// <summary>
    /// Extension helpers for Tariff used as a bit-flag set, where None means no tier and each real
    /// tier is its own bit.
    /// </summary>
    public static class TariffHelper
    {
        /// <summary>
        /// an array with all "real" flags of Tariff
        /// </summary>
        static readonly Tariff[] _fields = new Tariff[] { Tariff.Junior, Tariff.Senior, Tariff.Profi };

        public static string DisplayName(this Tariff tarif)
        {
            // None and single flags take the direct lookup; anything with more than one bit set is
            // split into its parts below.
            if (tarif == Tariff.None || MiscHelper.IsPowerOfTwo((ulong)tarif))
                return DisplayNameSingle(tarif);
            else
            {
                // The label lists the set tiers in the order of _fields, joined by ", ", so a
                // Junior and Profi mix reads "Junior, Profi"; bits not listed in _fields add
                // nothing, and a value made only of such bits yields an empty label.
                string displayName = "";
                // combined flag
                foreach (Tariff flag in _fields)
                {
                    // Each entry in _fields is tested on its own, so the result depends on _fields
                    // naming every real tier.
                    if ((tarif & flag) == flag)
                    {
                        // set
                        if (displayName != "")
                            displayName += ", ";
                        displayName += DisplayNameSingle(flag);
                    }
                }
                return displayName;
            }
        }

        private static string DisplayNameSingle(Tariff tarif)
        {
            // Only the named single tiers map to text; None and anything else give an empty label.
            switch (tarif)
            {
                case Tariff.None:
                    return "";
                case Tariff.Junior:
                    return "Junior";
                case Tariff.Senior:
                    return "Senior";
                case Tariff.Profi:
                    return "Profi";
                default:
                    return ""; // should never happen, but don't crash the app :D
            }
        }

        /// <summary>
        /// checks, whether the test-flag contains the wanted part
        /// good for checking for multiple flags, but won't enforce having more than wanted part
        /// </summary>
        /// <param name="test">the thing to test with</param>
        /// <param name="wantedPart">the thing you want to test for</param>
        private static bool HasFlag(Tariff test, Tariff wantedPart)
        {
            // Extra bits in test do not matter; with None as wantedPart this is true for every
            // input.
            return (test & wantedPart) == wantedPart;
        }

        /// <summary>
        /// checks, whether the testing flag has at least the "Junior" flag
        /// </summary>
        public static bool HasJunior(this Tariff tarif)
        {
            return HasFlag(tarif, Tariff.Junior);
        }

        /// <summary>
        /// checks, whether the testing flag has at least the "Senior" flag
        /// </summary>
        public static bool HasSenior(this Tariff tarif)
        {
            return HasFlag(tarif, Tariff.Senior);
        }

        /// <summary>
        /// checks, whether the testing flag has at least the "Profi" flag
        /// </summary>
        public static bool HasProfi(this Tariff tarif)
        {
            return HasFlag(tarif, Tariff.Profi);
        }

        /// <summary>
        /// checks whether the testing part has a wanted tarif as its smallest one.
        /// returns <see langword="true"/> if the tarif contains the wanted tarif and no
        /// flag smaller than it. <see langword="false"/> otherwise
        /// </summary>
        /// <param name="tarif">your flag to query</param>
        /// <param name="wantedPart">the wanted part of the flag</param>
        public static bool HasTarifAsSmallest(this Tariff tarif, Tariff wantedPart)
        {
            // (wantedPart - 1) sets every bit below a single-bit wantedPart, so the mask test
            // fails when any lower tier is also present; this holds only when wantedPart is one
            // power-of-two flag, and for None the subtraction gives no such mask.
            return HasFlag(tarif, wantedPart)
                && ((wantedPart - 1) & tarif) == 0; // contains no following part
        }

        /// <summary>
        /// checks, whether the testing part has <see cref="Tariff.Junior"/> as its smallest one.
        /// returns <see langword="true"/> if the tarif contains <see cref="Tariff.Junior"/> and no
        /// smaller flag, or when the tarif is <see cref="Tariff.None"/>
        /// when <paramref name="includeNone"/> is set. <see langword="false"/> otherwise
        /// </summary>
        /// <param name="tarif">your flag to query</param>
        /// <param name="includeNone">whether to accept <see cref="Tariff.None"/></param>
        public static bool HasJuniorAsSmallest(this Tariff tarif, bool includeNone)
        {
            // None alone is accepted only by request, because it holds no Junior bit and would
            // otherwise give false.
            return (includeNone && tarif == Tariff.None)
                   || tarif.HasTarifAsSmallest(Tariff.Junior);
        }

        /// <summary>
        /// checks whether the testing part has the <see cref="Tariff.Senior"/> as its smallest one.
        /// returns <see langword="true"/> if the tarif contains <see cref="Tariff.Senior"/> and no
        /// smaller flag. <see langword="false"/> otherwise
        /// </summary>
        /// <param name="tarif">your flag to query</param>
        public static bool HasSeniorAsSmallest(this Tariff tarif)
        {
            return tarif.HasTarifAsSmallest(Tariff.Senior);
        }

        /// <summary>
        /// checks whether the testing part has the <see cref="Tariff.Profi"/> as its smallest one.
        /// returns <see langword="true"/> if the tarif contains <see cref="Tariff.Profi"/> and no
        /// smaller flag. <see langword="false"/> otherwise
        /// </summary>
        /// <param name="tarif">your flag to query</param>
        public static bool HasProfiAsSmallest(this Tariff tarif)
        {
            return tarif.HasTarifAsSmallest(Tariff.Profi);
        }
    }
}
