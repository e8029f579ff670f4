namespace LORVAREL.Core.Materials.Inventory {
    /// <summary>
    /// Hold information about a kind of tool.
    /// This class exists for type safety more than anything else.
    /// ToolKind IDs match the rows in the ToolKind table of
    /// LORVARELDatabase.
    /// </summary>
    public class ToolKind : System.IEquatable<ToolKind> {
        /// <summary>
        /// The ID number that the database will use to refer to
        /// this ToolKind.
        /// </summary>
        public int ID { get; }
        /// <summary>
        /// The human readable name of this ToolKind.
        /// </summary>
        public string Name { get; }
        /// <summary>
        /// Unique string identifier for this ToolKind.
        /// </summary>
        public string Code { get; }
        /// <summary>
        /// The category that this ToolKind falls under.
        /// </summary>
        public ToolCategory Category { get; }
        /// <summary>
        /// Main constructor.
        /// </summary>
        /// <param name="id">
        /// id is the ID number that the database will use to refer
        /// to this ToolKind.
        /// </param>
        /// <param name="name">
        /// name is the human readable name of this ToolKind
        /// </param>
        /// <param name="code">
        /// code is the string identifier used for this ToolKind
        /// </param>
        /// <param name="category">
        /// category is the ToolCategory this ToolKind falls under.
        /// </param>
        public ToolKind(int id, string name, string code, ToolCategory category) {
            // Nothing here rejects null. Name and Code must not be null if the object will ever be
            // hashed, because GetHashCode calls their GetHashCode directly.
            ID = id;
            Name = name;
            Code = code;
            Category = category;
        }
        /// <summary>
        /// Checks if input is another ToolKind that is
        /// is exactly the same as this one.
        /// </summary>
        /// <param name="obj">
        /// The object that we are testing for equivalence
        /// with this one.
        /// </param>
        /// <returns>
        /// A bool that is true if input is another ToolKind
        /// exactly equal to this one. Returns false otherwise.
        /// </returns>
        public override bool Equals(object obj) {
            // The as cast yields null for null or for any non-ToolKind, and Equals(ToolKind) turns
            // that into false.
            return this.Equals(obj as ToolKind);
        }
        /// <summary>
        /// Returns a unique number that rarely collides for
        /// differing ToolKinds. This number will be stable / 
        /// reproducible, so the same ToolKind will always return
        /// the same hashcode. 
        /// </summary>
        /// <returns>
        /// An int that is unique to this ToolKind.
        /// </returns>
        public override int GetHashCode() {
            // This folds in the same four fields Equals compares, so equal ToolKinds always hash
            // alike. It relies on int multiplication wrapping on overflow, so a checked context
            // would make it throw.
            int hashCode = -203775769;
            hashCode = hashCode * -1521134295 + this.ID.GetHashCode();
            // String hash codes can change from one process run to the next, so this value only
            // holds within a single run and should not be stored.
            hashCode = hashCode * -1521134295 + this.Name.GetHashCode();
            hashCode = hashCode * -1521134295 + this.Code.GetHashCode();
            hashCode = hashCode * -1521134295 + this.Category.GetHashCode();
            return hashCode;
        }
        /// <summary>
        /// Check if input represents the same ToolKind as
        /// this one. Note hashCode will frequently be managed
        /// in such a way as to have the same id number as well,
        /// this is not guarenteed however, and never occurs when
        /// ToolKinds come from different ToolManagers.
        /// </summary>
        /// <param name="kind">
        /// The ToolKind we are checking for equivalence with
        /// the current one.
        /// </param>
        /// <returns>
        /// A bool that is true if kind corresponds to the same kind of tool as this.
        /// This bool will be false if kind is null.
        /// </returns>
        public bool Equals(ToolKind kind) {
            // ToolKind does not overload ==, so this null test is a plain reference check. All
            // four fields must match. The string == is ordinal and case-sensitive.
            return kind != null &&
                   this.ID == kind.ID &&
                   this.Name == kind.Name &&
                   this.Code == kind.Code &&
                   this.Category == kind.Category;
        }
    }
}
