using System;
using System.Runtime.InteropServices;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.BravoZa
{
	[Guid("288532CB-497D-436b-8D29-A3FF54410319")]
	public class DataTypeObject : Core
	{
		// <summary>
		// Default data type.
		// </summary>
		public static string DefaultStringType = VSDataType.SQL_TYPE_VARCHAR;

		// <summary>
		// See VsDataType.
		// </summary>
		public VSDataType DataType;

		private VSConnection _privateVsConnection;

		public VSConnection VsConnInst
		{
			get
			{
				return _privateVsConnection;
			}
			set
			{
				_privateVsConnection = value;
			}
		}

		public DataTypeObject(VSConnection vsConnection)
		{
			VsConnInst = vsConnection;
			// Dereferences the connection at once, so a null connection fails here, while the Type
			// setter quietly ignores a missing connection.
			DataType = _privateVsConnection.VsDataTypeInst._ClassFactory( DefaultStringType );
		}		

		// <summary>
		// Constructor for this.
		// </summary>
		public DataTypeObject(VSConnection vsConnection, string someType)
		{
			VsConnInst = vsConnection;
			DataType = _privateVsConnection.VsDataTypeInst._ClassFactory( someType );
		}

		// <summary>
		// Used to make programming easier.
		// </summary>
		public string Type
		{
			get
			{
				return DataType.Type;
			}
			set
			{
				// With no connection there is no factory, so the assignment is dropped and the
				// current DataType is kept.
				if (_privateVsConnection == null)
				{
					return;
				}
				DataType = _privateVsConnection.VsDataTypeInst._ClassFactory(value);
			}
		}

		// <summary>
		// Makes a deep copy of this type.
		// </summary>
		public override Core Clone()
		{
			// Rebuilds the type from its name through the same connection and then copies every
			// attribute across, so the copy keeps size and other settings and not only the type
			// name.
			DataTypeObject retVal = new DataTypeObject(this.VsConnInst, this.Type);
			this.DataType.CopyAllAttributes(retVal.DataType);

			return retVal;
		}
	}
}
