using System;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>Raised when a provider cannot build the DDL it is asked for.</summary>
	public class VSCreateDDLException : Exception
	{
		public VSCreateDDLException(string message) : base(message)
		{
		}
	}
}
