/*
 * Exposes a read-only IntDebugMode; VSPrivilege tests for it to choose PROCEDURE.
 */
namespace IBM.Data.Tools.BravoZa
{
	public interface IProcedure
	{
		int IntDebugMode { get; }
	}
}
