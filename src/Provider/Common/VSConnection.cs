/*
 * Ties a DataConn to an open DbConnection and builds, once, each per-kind provider the designer
 * uses, every one holding this connection. The constructor writes itself into the DataConn's
 * VsConnInst, so the DataConn keeps it reachable even when the caller drops the new object.
 * Features are read from the DATACONNECTION XML only at construction, while GetXml returns the
 * node's current text.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using IBM.Data.Tools.BravoZa;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>
	/// A designer connection made by the host from its DataConn and an open DbConnection: the
	/// features the connection XML lists, and one provider for each kind of server object.
	/// </summary>
	public class VSConnection
	{
		/// <summary>
		/// Made per instance, so two VSConnection objects over the same DataConn get different
		/// identifiers.
		/// </summary>
		private readonly Guid connGuid = Guid.NewGuid();

		public VSConnection(DataConn dataConn, DbConnection connection)
		{
			DataConn = dataConn;
			DbConnectionInst = connection;
			dataConn.VsConnInst = this;
			// Enum.Parse throws here on an undefined feature name; VsConnInst is already set by
			// then.
			ListOfFeatures = new ProviderFeatureList(dataConn.Node);
			TablesFolderProvider = new VSTable(this);
			ViewsFolderProvider = new VSView(this);
			// A second, separate VSView instance, so view and XML schema sheets keep their own
			// property state.
			XmlSchemaFolderProvider = new VSView(this);
			ProceduresFolderProvider = new VSProc(this);
			FuncFolderProvider = new VSFunc(this);
			TriggerObjectProvider = new VSTrigger(this);
			ForeignKeysObjectProvider = new VSForeignKey(this);
			// Kinds without a provider class of their own use the generic base with the interface
			// as type argument.
			PrimaryKeysObjectProvider = new VSProviderObjectBase<IPrimaryKey>(this);
			UniqueKeysObjectProvider = new VSProviderObjectBase<IUniqueKey>(this);
			ConstraintsObjectProvider = new VSProviderObjectBase<IConstraint>(this);
			IndexObjectProvider = new VSProviderObjectBase<IIndex>(this);
			WebServiceFolderProvider = new VSProviderObjectBase<IWebSerivice>(this);
			// Each rights list is what that provider's GetPrivileges hands the grants grid, in
			// this order.
			PrivilegeTableObjectProvider = new VSPrivilege(this, "TABLE", "Alter", "Control", "Delete", "Index", "Insert", "References", "Select", "Update");
			PrivilegeViewObjectProvider = new VSPrivilege(this, "VIEW", "Control", "Delete", "Insert", "Select", "Update");
			// A null keyword makes VSPrivilege name the routine PROCEDURE or FUNCTION from the
			// target and add RESTRICT to revokes.
			PrivilegeRoutineObjectProvider = new VSPrivilege(this, null, "Execute");
			PrivilegeUserObjectProvider = new VSPrivilegeGrantee(this, "U", "PRIVILEGEUSER", "USER");
			PrivilegeGroupObjectProvider = new VSPrivilegeGrantee(this, "G", "PRIVILEGEGROUP", "GROUP");
			// Serves only as a factory: _ClassFactory builds a fresh type from the name given, not
			// a copy of this VARCHAR one.
			VsDataTypeInst = new VSDataType(VSDataType.SQL_TYPE_VARCHAR);
		}

		public DataConn DataConn { get; set; }
		public DbConnection DbConnectionInst { get; set; }
		public ProviderFeatureList ListOfFeatures { get; private set; }

		public VSTable TablesFolderProvider { get; private set; }
		public VSView ViewsFolderProvider { get; private set; }
		public VSView XmlSchemaFolderProvider { get; private set; }
		public VSProc ProceduresFolderProvider { get; private set; }
		public VSFunc FuncFolderProvider { get; private set; }
		public VSTrigger TriggerObjectProvider { get; private set; }
		public VSForeignKey ForeignKeysObjectProvider { get; private set; }
		public VSProviderObjectBase<IPrimaryKey> PrimaryKeysObjectProvider { get; private set; }
		public VSProviderObjectBase<IUniqueKey> UniqueKeysObjectProvider { get; private set; }
		public VSProviderObjectBase<IConstraint> ConstraintsObjectProvider { get; private set; }
		public VSProviderObjectBase<IIndex> IndexObjectProvider { get; private set; }
		public VSProviderObjectBase<IWebSerivice> WebServiceFolderProvider { get; private set; }
		public VSPrivilege PrivilegeTableObjectProvider { get; private set; }
		public VSPrivilege PrivilegeViewObjectProvider { get; private set; }
		public VSPrivilege PrivilegeRoutineObjectProvider { get; private set; }
		public VSPrivilegeGrantee PrivilegeUserObjectProvider { get; private set; }
		public VSPrivilegeGrantee PrivilegeGroupObjectProvider { get; private set; }

		/// <summary>The data-type factory: _ClassFactory(name) makes the types of this server.</summary>
		public VSDataType VsDataTypeInst { get; private set; }

		/// <summary>The connection's DATACONNECTION XML.</summary>
		public string GetXml()
		{
			return DataConn.Node.OuterXml;
		}

		/// <summary>The schema of the server's built-in types, in the model's delimited form.</summary>
		public string GetBuiltInDataTypeSchema()
		{
			// Already double-quoted, the form QualifiedName leaves as it is.
			return "\"SYSIBM\"";
		}

		/// <summary>The built-in type names of the servers, as their catalogs write them.</summary>
		public List<string> GetSupportedDataTypes()
		{
			// Builds a new list on every call, so callers may change it without affecting later
			// calls.
			return new List<string> { "SMALLINT", "INTEGER", "INT8", "BIGINT", "DECIMAL", "NUMERIC", "MONEY", "REAL", "SMALLFLOAT", "DOUBLE", "FLOAT", "DECFLOAT",
				"CHAR", "CHARACTER", "VARCHAR", "LONG VARCHAR", "CLOB", "GRAPHIC", "VARGRAPHIC", "LONG VARGRAPHIC", "DBCLOB", "BINARY", "VARBINARY", "BLOB",
				"DATE", "TIME", "TIMESTAMP", "TIMESTAMP WITH TIME ZONE", "XML", "ROWID", "BOOLEAN",
				"NCHAR", "NVARCHAR", "LVARCHAR", "SERIAL", "SERIAL8", "BIGSERIAL", "DATETIME", "INTERVAL", "TEXT", "BYTE" };
		}

		/// <summary>Identifies this connection for the per-connection name counters.</summary>
		public string GetConnGuid()
		{
			return connGuid.ToString();
		}
	}
}
