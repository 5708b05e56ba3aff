using System.Data.Common;
using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.db2vtask;

namespace IBM.Data.Tools.db2vdbtk
{
	/// <summary>Asks the server for its platform and version (the SYSIBMADM views of DB2).</summary>
	public class PlatformProbe : DbOperation
	{
		public PlatformProbe(TaskContext context, ModelConnection connection) : base(context, connection)
		{
		}

		/// <summary>
		/// The platform from the operating system the server names: z/OS or OS/390, OS/400, Linux,
		/// any other system (AIX, Windows, ...) is LUW; a server that names none is IDS.
		/// </summary>
		public DbPlatformName GetPlatformName()
		{
			string system = Read("SELECT OS_NAME FROM SYSIBMADM.ENV_SYS_INFO").ToUpper();
			if (system.StartsWith("Z/OS") || system.StartsWith("OS/390"))
				return DbPlatformName.PLATFORM_OS390;
			if (system.StartsWith("OS/400"))
				return DbPlatformName.PLATFORM_AS400;
			if (system.StartsWith("LINUX"))
				return DbPlatformName.PLATFORM_LINUX;
			return system.Length == 0 ? DbPlatformName.IDS : DbPlatformName.PLATFORM_LUW;
		}

		/// <summary>The version from the service level the server names, e.g. "DB2 v7.2.0.7"; 8 for any but 7.</summary>
		public DbPlatformVersion GetPlatformVersion()
		{
			string level = Read("SELECT SERVICE_LEVEL FROM SYSIBMADM.ENV_INST_INFO").ToUpper();
			return level.StartsWith("DB2 V7.") ? DbPlatformVersion.VERSION7 : DbPlatformVersion.VERSION8;
		}

		/// <summary>The trimmed text of the first row's value; empty when there is none.</summary>
		private string Read(string sql)
		{
			using (DbCommand command = CreateCommand(sql, new object[0]))
			{
				object value = command.ExecuteScalar();
				return value == null ? "" : value.ToString().Trim();
			}
		}
	}
}
