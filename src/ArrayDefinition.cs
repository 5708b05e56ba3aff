/*
 * Holds the description of an array type as seven strings for XML serialization, with no logic of
 * its own. Each property reads and writes one private field, and every field starts as null.
 * Callers fill the properties and the serializer reads them back the same way.
 */
using System.Xml;
using System.Xml.Serialization;
using IBM.Data.Tools.Utilities;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.BravoZa
{
	public class ArrayDefinition
	{
		private string arrayName = null;
		private string arraySchema = null;
		private string sourceType = null;
		/// <summary>
		/// Length and scale are kept as text and never parsed here, so a value such as "10" is
		/// stored as given and no range is checked.
		/// </summary>
		private string length = null;
		private string scale = null;
		private string arrayElements = null;
		private string ownerType = null;

		[System.Xml.Serialization.XmlElement(DataType="string")]
		public string ArrayName
		{
			set { this.arrayName = value; }
			get { return this.arrayName; }
		}

		[System.Xml.Serialization.XmlElement(DataType="string")]
		public string ArraySchema
		{
			set { this.arraySchema = value; }
			get { return this.arraySchema; }
		}

		[System.Xml.Serialization.XmlElement(DataType="string")]
		public string SourceType
		{
			set { this.sourceType = value; }
			get { return this.sourceType; }
		}

		[System.Xml.Serialization.XmlElement(DataType="string")]
		public string Length
		{
			set { this.length = value; }
			get { return this.length; }
		}

		[System.Xml.Serialization.XmlElement(DataType="string")]
		public string Scale
		{
			set { this.scale = value; }
			get { return this.scale; }
		}

		[System.Xml.Serialization.XmlElement(DataType="string")]
		public string ArrayElements
		{
			set { this.arrayElements = value; }
			get { return this.arrayElements; }
		}

		[System.Xml.Serialization.XmlElement(DataType="string")]
		public string OwnerType
		{
			set { this.ownerType = value; }
			get { return this.ownerType; }
		}

	}
}
