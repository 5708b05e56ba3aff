namespace IBM.Data.Tools.db2vmdlx
{
	/// <summary>The model whose connections a ConnectionResolver serves; null stands for the saved settings.</summary>
	public class ConnectionModel
	{
	}
}
