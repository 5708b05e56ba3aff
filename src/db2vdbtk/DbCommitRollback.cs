namespace IBM.Data.Tools.db2vdbtk
{
	/// <summary>How a request ends its unit of work.</summary>
	public enum DbCommitRollback
	{
		Commit,
		Rollback
	}
}
