/*
 * Column contract with two settable flags: IsPrimaryKey and GenValues.
 */
namespace IBM.Data.Tools.BravoZa
{
	public interface ITableColumn
	{
		bool IsPrimaryKey { get; set; }
		bool GenValues { get; set; }
	}
}
