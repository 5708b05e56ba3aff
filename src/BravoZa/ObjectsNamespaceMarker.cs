/*
 * Declares an internal class with no state and only an empty public constructor.
 */
namespace BravoZa
{
	internal class ObjectsNamespaceMarker
	{
		public ObjectsNamespaceMarker()
		{
		}
	}
}
