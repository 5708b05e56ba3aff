namespace IBM.Data.Tools.db2vtask
{
	/// <summary>The task a server request runs for.</summary>
	public class TaskContext
	{
		public static TaskContext Create()
		{
			return new TaskContext();
		}
	}
}
