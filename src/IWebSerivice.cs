/*
 * Web service contract: namespaceURI, Id, and sorted lists of ListOfDeployServers and
 * ListOfOperations.
 */
using System.Collections;

namespace IBM.Data.Tools.BravoZa
{
	public interface IWebSerivice
	{
		string namespaceURI { get; set; }
		string Id { get; set; }
		SortedList ListOfDeployServers { get; set; }
		SortedList ListOfOperations { get; set; }
	}
}
