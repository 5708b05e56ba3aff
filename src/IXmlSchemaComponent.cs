/*
 * Component contract with a single settable XmlSource text property.
 */
namespace IBM.Data.Tools.BravoZa
{
	public interface IXmlSchemaComponent
	{
		string XmlSource { get; set; }
	}
}
