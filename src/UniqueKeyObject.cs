/*
 * Represents a unique key as a kind of Table and sends each create, alter and drop, and each UI
 * parameter-property request, to the UniqueKeysObjectProvider of the parent DataConn's connection.
 * The parent must be a DataConn, or each call throws on the cast.
 */
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.BravoZa
{
    public class UniqueKeyObject: Table, IUniqueKey
    {
        public UniqueKeyObject()
        {

        }
		/// <summary>
		/// Defaults to true for a new object.
		/// </summary>
		protected bool isUnique=true;
		protected string originalName;
		public string OriginalName {
			get{ return this.originalName;}
			set{ this.originalName = value;}
		}

		/// <summary>
		/// Serialized as an XML Schema boolean element.
		/// </summary>
		[System.Xml.Serialization.XmlElement(DataType="boolean")]
		public bool IsUnique { 
			get { return this.isUnique;	}
			set { this.isUnique = value;  }
		}

		public override int Create(string strCreateClause)
		{
			return ((DataConn)this.Parent).VsConnInst.UniqueKeysObjectProvider.ExecuteCreateObject(this,strCreateClause);
		}

		public override int Alter(IServerCore otherObj, string strAlterClause)
		{
			// The other object must implement IUniqueKey, or the cast throws before the provider
			// is called.
			return ((DataConn)this.Parent).VsConnInst.UniqueKeysObjectProvider.ExecuteAlterObject(this, (IUniqueKey)otherObj, strAlterClause);
		}

		public override int Drop(string strDropClauses)
		{
			return ((DataConn)this.Parent).VsConnInst.UniqueKeysObjectProvider.ExecuteDropObject(this, strDropClauses);
		}

		public override UIPropertyClass GetUIParamProperties()
		{
			return ((DataConn)this.Parent).VsConnInst.UniqueKeysObjectProvider.UIParamPropertiesInst;
		}

		/// <summary>
		/// Asks the provider to create its property instance first, then returns that provider-held
		/// instance.
		/// </summary>
		public override UIPropertyClass CreateUIParamPropertyInst()
		{
			((DataConn)this.Parent).VsConnInst.UniqueKeysObjectProvider.CreateUIParamPropertyInst();
			return ((DataConn)this.Parent).VsConnInst.UniqueKeysObjectProvider.UIParamPropertiesInst;
		}

		/// <summary>
		/// The provider fills its property instance from this key before the instance is returned.
		/// </summary>
		public override UIPropertyClass InitializeUIParamProperties()
		{
			((DataConn)this.Parent).VsConnInst.UniqueKeysObjectProvider.InitializeUIParamPropertyInst(this);
			return ((DataConn)this.Parent).VsConnInst.UniqueKeysObjectProvider.UIParamPropertiesInst;
		}
    }
}
