using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.db2vtask;

namespace IBM.Data.Tools.db2vdbtk
{
	/// <summary>Makes the requests run on a model connection's server.</summary>
	public class DbOperationFactory
	{
		/// <summary>The probe of the server's platform; it needs no schema or object name.</summary>
		public DbOperation CreatePlatformProbe(string schema, string name, TaskContext context, ModelConnection connection)
		{
			return new PlatformProbe(context, connection);
		}

		/// <summary>The catalog request for the objects of the type in the schema; null for a type without one.</summary>
		public RoutineListRequest CreateCatalogRequest(string schema, ObjectType objectType, CommandDescriptor request, ITaskCallback callback, TaskContext context, ModelConnection connection)
		{
			if (objectType != ObjectType.Routine)
			{
				return null;
			}
			return new RoutineListRequest(schema, request, context, connection);
		}
	}
}
