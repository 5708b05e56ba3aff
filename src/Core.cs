using System;
using System.Xml;

namespace IBM.Data.Tools.BravoZa
{
	/// <summary>
	/// Root of the designer's model objects: name, comment and parent, the comparison and copy
	/// slots, and the XML slots that each kind of object fills.
	/// </summary>
	public class Core
	{
		/// <summary>
		/// Edit opens an existing object (what is loaded is flagged NONE); CreateLike opens it as
		/// a new copy (names are made unique).
		/// </summary>
		public enum DesignerOpenMode
		{
			Edit = 0,
			CreateLike = 1
		}

		private Core parent;
		private string name;
		private string comment;

		public Core()
		{
		}

		public Core(Core parent)
		{
			this.parent = parent;
		}

		[System.Xml.Serialization.XmlIgnore]
		public Core Parent
		{
			get { return this.parent; }
			set { this.parent = value; }
		}

		public string Name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		public string Comment
		{
			get { return GetComment(); }
			set { SetComment(value); }
		}

		public virtual string GetName()
		{
			return this.name;
		}

		public virtual void SetName(string value)
		{
			this.name = value;
		}

		public virtual string GetComment()
		{
			return this.comment;
		}

		public virtual void SetComment(string value)
		{
			this.comment = value;
		}

		/// <summary>Shallow copy: lists and other references are shared with this object.</summary>
		public virtual Core Clone()
		{
			return (Core)this.MemberwiseClone();
		}

		/// <summary>Deep copy; kinds without parts of their own copy as Clone does.</summary>
		public virtual Core Copy()
		{
			return Clone();
		}

		/// <summary>True when the objects differ.</summary>
		public virtual bool IsSameObject(Core other)
		{
			return IsDirty(other);
		}

		/// <summary>True when the other object is missing or its name or comment differs.</summary>
		public bool IsDirty(Core other)
		{
			return other == null || !string.Equals(Name, other.Name) || !string.Equals(Comment, other.Comment);
		}

		public virtual string GetXML()
		{
			return null;
		}

		public virtual void SetXml(string xml)
		{
		}

		public XmlNode createAndAppendNode(XmlDocument doc, string name, XmlNode parentNode)
		{
			XmlNode node = doc.CreateElement(name);
			parentNode.AppendChild(node);
			return node;
		}
	}
}
