using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.Inventory {
    /// <summary>
    /// ManualInventoryMachinaObject holds information about
    /// an object in the game Satisfactory that cannot be
    /// scanned for. These objects are manually added for
    /// this program by either the user or doing some external
    /// research.
    /// </summary>
    public class ManualInventoryMachinaObject : IEquatable<ManualInventoryMachinaObject> {
        /// <summary>
        /// Name is a human readable name for this object.
        /// </summary>
        public string Name { get; }
        /// <summary>
        /// Source is a string indicating where this object came from.
        /// This is usually a structure name (Crash Site, or USS Freighter)
        /// or a piece of Starting Gear (Zipline, Mercer Sphere)
        /// </summary>
        public string SourceString { get; }
        /// <summary>
        /// ObjectSource is an easier to run equality test on for
        /// ObjectSourceCategory. Use this when grouping Manual
        /// Inventory Machina Objects by where they came from, never
        /// SourceString.
        /// </summary>
        public ManualInventoryMachinaObjectSourceCategory ObjectSource { get; }
        /// <summary>
        /// Notes is an optional field where the user may store any
        /// further info about the object.
        /// </summary>
        public string Notes { get; }
        /// <summary>
        /// The main constructor for ManualInventoryMachinaObject.
        /// </summary>
        /// <param name="name">
        /// The human readable name for this object.
        /// </param>
        /// <param name="sourceString">
        /// The specific name of the structure this object came frome.
        /// </param>
        /// <param name="objectSource">
        /// Where this object came from.
        /// </param>
        /// <param name="notes">
        /// Any further freeform information that the user wants to
        /// store about this object.
        /// </param>
        public ManualInventoryMachinaObject(string name, string sourceString, ManualInventoryMachinaObjectSourceCategory objectSource, string notes) {
            // Any argument may be null. Null strings still hash and compare without throwing, so
            // an empty Notes can stay null.
            Name = name;
            SourceString = sourceString;
            ObjectSource = objectSource;
            Notes = notes;
        }
        /// <summary>
        /// Checks whether two ManualInventoryMachinaObjects are
        /// equivalent in all details except, nothing is left out
        /// (because this object has so little data.)
        /// </summary>
        /// <param name="obj">
        /// A ManualInventoryMachinaObject that should be checked for
        /// equivalency with this one.
        /// </param>
        /// <returns>
        /// True if input is a ManualInventoryMachinaObject that has
        /// an identical name, source, and notes to this one.
        /// </returns>
        public override bool Equals(object obj) {
            // The as cast gives null for null or for another type, and Equals then returns false.
            ManualInventoryMachinaObject mimo = obj as ManualInventoryMachinaObject;
            return Equals(mimo);
        }
        /// <summary>
        /// Checks whether another object is equivalent to this one.
        /// If input is null, Equals returns false.
        /// </summary>
        /// <param name="object">
        /// A ManualInventoryMachinaObject that should be checked for
        /// equivalency with this one.
        /// </param>
        /// <returns>
        /// True if @object has the same name, SourceString, and notes as
        /// this one.
        /// </returns>
        public bool Equals(ManualInventoryMachinaObject @object) {
            // This != goes through the overloaded operators. Those reach EqualityComparer's own
            // null handling before any Equals call, so a null argument returns false without
            // recursing. ObjectSource must match too, not only the strings. String comparison is
            // ordinal and case-sensitive, so "Crash Site" and "crash site" are not equal.
            return @object != null &&
                   Name == @object.Name &&
                   SourceString == @object.SourceString &&
                   ObjectSource == @object.ObjectSource &&
                   Notes == @object.Notes;
        }
        /// <summary>
        /// Returns a unique number that rarely collides for
        /// differing ManualInventoryMachinaObjects. This number will be stable / 
        /// reproducible, so the same ManualInventoryMachinaObject will always return
        /// the same hashcode. 
        /// </summary>
        /// <returns>
        /// An int that is unique to this ManualInventoryMachinaObject.
        /// </returns>
        public override int GetHashCode() {
            // This covers exactly the four fields Equals compares, so equal objects always hash
            // alike. The int arithmetic wraps on overflow. String hashes can vary between process
            // runs.
            int hashCode = 210389680;
            // EqualityComparer<string>.Default returns 0 for a null string instead of throwing, so
            // null fields are allowed here.
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(SourceString);
            hashCode = hashCode * -1521134295 + ObjectSource.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Notes);
            return hashCode;
        }
        /// <summary>
        /// Checks whether two ManualInventoryMachinaObjects are
        /// equivalent in all details except, nothing is left out
        /// (because this object has so little data.)
        /// </summary>
        /// <param name="object1">
        /// A ManualInventoryMachinaObject that should be checked for
        /// equivalency with this one.
        /// </param>
        /// <param name="object2">
        /// A ManualInventoryMachinaObject that should be checked for
        /// equivalency with this one.
        /// </param>
        /// <returns>
        /// True if input is a ManualInventoryMachinaObject that has
        /// an identical name, source, and notes to this one.
        /// </returns>
        public static bool operator ==(ManualInventoryMachinaObject object1, ManualInventoryMachinaObject object2) {
            // EqualityComparer handles the null cases itself. Both null gives true, and exactly
            // one null gives false. Only two non-null objects reach Equals. Writing object1 ==
            // null in this body would call this operator again.
            return EqualityComparer<ManualInventoryMachinaObject>.Default.Equals(object1, object2);
        }
        /// <summary>
        /// Checks whether two ManualInventoryMachinaObjects are
        /// not equivalent in any detail except, nothing is left out
        /// (because this object has so little data.)
        /// </summary>
        /// <param name="object1">
        /// A ManualInventoryMachinaObject that should be checked for
        /// equivalency with this one.
        /// </param>
        /// <param name="object2">
        /// A ManualInventoryMachinaObject that should be checked for
        /// equivalency with this one.
        /// </param>
        /// <returns>
        /// True if input is not a ManualInventoryMachinaObject that has
        /// an identical name, source, and notes to this one.
        /// </returns>
        public static bool operator !=(ManualInventoryMachinaObject object1, ManualInventoryMachinaObject object2) {
            // This is defined through ==, so the two operators always give opposite answers.
            return !(object1 == object2);
        }
    }
}
