/*
 * Contract for objects that report through IsValid whether their contents pass a validity check.
 */
namespace DataTransferObjects
{
	public interface IValidateIntegrity
	{
		bool IsValid { get; }

	}
}
