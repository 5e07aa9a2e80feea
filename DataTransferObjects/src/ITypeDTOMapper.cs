/*
 * Contract every mapper here follows: getDTO yields the request, and Process consumes the reply.
 */
namespace DataTransferObjects
{
	public interface ITypeDTOMapper
	{
		BaseDTO getDTO();

		void Process(BaseDTO dto);
	}
}
