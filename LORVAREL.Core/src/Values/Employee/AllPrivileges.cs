using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace LORVAREL.Core.Values.Employee {
	/// <summary>
	/// Wraps all available privileges in one class. You can then set them.
	/// </summary>
	public class AllPrivileges : IEquatable<AllPrivileges>, IDBSerializable {
		#region Serialization

		public string ToDatenbankString() {
			// NO PRIVILEGE EVER -1! because then a client with a new privilege would save -1 over it, even though the privilege
			// should be enabled (as it is fresh).

			// Write all bits into a string.
			// If one bit signifies an access, print it as '1', otherwise
			// print '0'. Should be backwards compatible.
			char[] charray = new char[BitArray.Count];
			// Character i holds bit i, which is enum value i, so enum values must keep their
			// positions for stored strings to keep their meaning.
			for(int i = 0; i < charray.Length; i++)
				charray[i] = (BitArray[i])? '1' : '0';
			return new string(charray, 0, charray.Length);
		}

		/// <summary>
		/// This also imports the privleges of a possible newer client as required.
		/// </summary>
		public static AllPrivileges FromString(string priv) {
			AllPrivileges privileges = new AllPrivileges();
			privileges.BitArray.SetAll(true);
			// Bits past the end of the string stay granted, so a string saved before a right
			// existed yields that right as enabled; characters beyond the bit count are ignored,
			// and any character other than '1' clears its bit.
			for(int i = 0, l = Math.Min(priv.Length, privileges.BitArray.Count); i < l; i++)
				privileges.BitArray[i] = (priv[i] == '1');
			return privileges;
		}
		#endregion

		public override bool Equals(object obj) => Equals(obj as AllPrivileges);

		public override int GetHashCode() {
			int hashCode = 373119288;
			var arr = new int[(BitArray.Length - 1) / 32 + 1];
			BitArray.CopyTo(arr, 0);
			// Multiplication wraps on overflow rather than throwing, unless checked arithmetic is
			// enabled.
			for(int i = 0; i < arr.Length; i++) hashCode = (hashCode * -1521134295) + arr[i];
			return hashCode;
		}

		public bool Equals(AllPrivileges other)
			=> other != null && SequenceEquals(other);

		/// <summary>
		/// Has the same information as another Privilege object, in the sequence they were saved.
		/// Only the bits that carry a value are compared; unused bits of the last int are ignored.
		/// </summary>
		public bool SequenceEquals(AllPrivileges other) {
			if(other == null) return false;

			var arr = new int[(BitArray.Length - 1) / 32 + 1];
			var arrO = new int[(BitArray.Length - 1) / 32 + 1];
			// Both arrays use this instance's length, so the other instance must have no more bits
			// than this one, which holds for instances built from the same enum.
			BitArray.CopyTo(arr, 0);
			other.BitArray.CopyTo(arrO, 0);

			// With 40 privileges, two ints are copied, this gives 8, and the mask below is 0xFF.
			int nonfinalBitCountMod = BitArray.Length % 32; // How many bits in the last int have actual value.
			if(nonfinalBitCountMod == 0) {
				// All bits of all ints have value.
				for(int i = 0; i < arr.Length; i++) {
					if(arr[i] != arrO[i]) return false;
				}
				return true;
			} else {
				// Some bits in the final int have no value.
				// Compare all but the last int.
				for(int i = 0; i < arr.Length - 1; i++) {
					if(arr[i] != arrO[i]) return false;
				}
				// Then compare the numbers restricted to the values that are valid.
				int suffixBitsMask = (1 << nonfinalBitCountMod) - 1; // Has 1 bits for all valid bits of the last int.
				return ((arr[arr.Length - 1] & suffixBitsMask) == (arrO[arrO.Length - 1] & suffixBitsMask));
			}
		}

		/// <summary>
		/// Copy the values from another instance, essentially making this instance
		/// the same as that one.
		/// Assumes that it has the same enum as this instance.
		/// </summary>
		internal void Import(AllPrivileges other) {
			// Reads only as many bits as this instance has; a shorter other instance would throw.
			for (int i = 0; i < BitArray.Length; i++)
				BitArray[i] = other.BitArray[i];
		}

		/// <summary>
		/// The default comparer returns true for two nulls and false for one null.
		/// </summary>
		public static bool operator ==(AllPrivileges privileges1, AllPrivileges privileges2)
			=> EqualityComparer<AllPrivileges>.Default.Equals(privileges1, privileges2);

		public static bool operator !=(AllPrivileges privileges1, AllPrivileges privileges2)
			=> !(privileges1 == privileges2);
		/// <summary>
		/// Allows printing this in a nice formatting. 
		/// Creates a simple newline/privilegename/value triplet-dump.
		/// </summary>
		public string NicePrint {
			get {
				// Newline-separated lines consisting of a privilege name and the value, like this:
				// CanAccessModuleCustomer: True
				var sb = new System.Text.StringBuilder();
				foreach (AllPrivilegeValues privValue in AllPrivilegeValues.AllInfo)
					sb.AppendLine(privValue.ShortPositiveName + ": " + GetPrivilege(privValue.Type).ToString());
				return sb.ToString();
			}
		}

		
		/// <summary>
		/// Holds one bit per value of AllPrivilegesEnum; all bits start unset.
		/// </summary>
		private BitArray BitArray { get; } = new BitArray(Enum.GetValues(typeof(AllPrivilegesEnum)).Length);

		/// <summary>
		/// The enum value is used directly as the bit index, so values must run from 0 to one less
		/// than the number of values.
		/// </summary>
		public bool GetPrivilege(AllPrivilegesEnum p) => BitArray[(int)p];
		public void SetPrivilege(AllPrivilegesEnum p, bool value) => BitArray[(int)p] = value;

		/// <summary>Provided for convenience; Returns true if all privileges are set</summary>
		public bool GetPrivilegeAll(params AllPrivilegesEnum[] p) => p.All(GetPrivilege);
		/// <summary>Provided for convenience; Returns true if any privilege is set</summary>
		public bool GetPrivilegeAny(params AllPrivilegesEnum[] p) => p.Any(GetPrivilege);

		/// <summary>
		/// Creates an instance that can do everything. Should only be given to Admins as they can then not be restricted.
		/// </summary>
		public static AllPrivileges CreateWithAllPrivilegesGranted() {
			AllPrivileges priv = new AllPrivileges();
			priv.BitArray.SetAll(true);
			return priv;
		}
		/// <summary>
		/// Creates an instance that can do nothing. 
		/// </summary>
		public static AllPrivileges CreateWithAllPrivilegesRestricted() {
			AllPrivileges priv = new AllPrivileges();
			priv.BitArray.SetAll(false);
			return priv;
		}
	}
}
