namespace IBM.Data.Tools.db2vcmui.nongui
{
	/// <summary>A column or parameter with its data type.</summary>
	public class ColumnDefinition
	{
		/// <summary>The data type.</summary>
		public ColumnTypeMapper DataType { get; set; }
	}
}
