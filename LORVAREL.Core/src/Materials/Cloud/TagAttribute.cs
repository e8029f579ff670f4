/*
 * Property attribute that holds a tag's name, value type, default value and description in public
 * fields, all assigned by the constructor.
 */
using System.Reflection;

namespace LORVAREL.Core.Materials.Cloud
{
	[System.AttributeUsage( System.AttributeTargets.Property )]
	[Obfuscation( ApplyToMembers = true, Exclude = true, Feature = "MembersOnly" )]
	public sealed class TagAttribute : System.Attribute
	{
		public string _Name;
		public TagValueType _Type;
		public string _Description;
		public object _DefaultValue;

		/// <summary>
		/// The arguments give the default value before the description.
		/// </summary>
		public TagAttribute( string name, TagValueType type, object defaultValue, string desc )
		{
			_Name = name;
			_Type = type;
			_DefaultValue = defaultValue;
			_Description = desc;
		}
	}

	[Obfuscation( ApplyToMembers = true, Exclude = true, Feature = "MembersOnly" )]
	public enum TagValueType
	{
		/// <summary>
		/// NONE plus three value kinds.
		/// </summary>
		NONE, BOOL, INT, STR
	}
}
