/*
 * Contract for requests that expose a type string and extension data.
 */
namespace DataTransferObjects
{
	public interface IRequest
	{
		 string RequestType { get; }
		 string ExtensionData { get; }

	}
}
