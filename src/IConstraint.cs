/*
 * Constraint contract with one member: a settable integer PositionProp.
 */
namespace IBM.Data.Tools.BravoZa
{
	public interface IConstraint
	{
		int PositionProp { get; set; }
	}
}
