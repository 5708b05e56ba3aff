using System.Data.Common;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>A command of the connection's provider, with the parameters the provider derived for it.</summary>
	public class VSCommand
	{
		public VSCommand(DbCommand command)
		{
			DbCommandInst = command;
		}

		public DbCommand DbCommandInst { get; private set; }
	}
}
