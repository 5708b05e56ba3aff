using System.Collections.Generic;
using IBM.Data.Tools.BravoZa;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>A provider that creates, alters and drops objects of one kind by running their script.</summary>
	public class VSProviderObjectBase<T> : VSDbProviderObjectBase
	{
		public VSProviderObjectBase(VSConnection connection) : base(connection)
		{
		}

		public int ExecuteCreateObject(T model, string script)
		{
			return ExecuteScript(script);
		}

		public int ExecuteAlterObject(T model, T original, string script)
		{
			return ExecuteScript(script);
		}

		public int ExecuteDropObject(T model, string script)
		{
			return ExecuteScript(script);
		}

		/// <summary>The GRANT and REVOKE text that turns the original privileges into the current ones.</summary>
		public virtual string GetGrantRevokeStatement(List<IPrivilege> original, List<IPrivilege> current, Core target)
		{
			return "";
		}
	}
}
