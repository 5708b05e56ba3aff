namespace IBM.Data.Tools.Property
{
	/// <summary>What a property grid shows: the model object the sheet describes.</summary>
	public class UIPropertyClass
	{
		public object Model;
	}
}
