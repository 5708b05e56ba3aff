namespace IBM.Data.Tools.db2vtask
{
	/// <summary>Told of the progress of a request that runs in the background.</summary>
	public interface ITaskCallback
	{
	}
}
