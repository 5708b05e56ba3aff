/*
 * Exposes XmlSource; the example casts ViewObject2 to it to print the text.
 */
namespace IBM.Data.Tools.BravoZa
{
	public interface IXmlSchema
	{
		string XmlSource { get; set; }
	}
}
