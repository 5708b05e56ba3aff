namespace IBM.Data.Tools.db2vcmui.eventargs
{
	/// <summary>What a model event tells its handlers.</summary>
	public class ModelEventArgs : System.EventArgs
	{
	}
}
