/*
 * Empty marker interface; VSForeignKey's provider base takes it as type argument.
 */
namespace IBM.Data.Tools.BravoZa
{
	public interface IForeignKey
	{
	}
}
