/*
 * Schema name, action flag and privilege list; VSPrivilege reads SchemaName through it.
 */
using System.Collections.Generic;

namespace IBM.Data.Tools.BravoZa
{
	public interface IServerCore
	{
		string SchemaName { get; set; }
		string ActionFlag { get; set; }
		List<IPrivilege> ListOfPrivileges { get; set; }
	}
}
