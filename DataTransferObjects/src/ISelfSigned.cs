/*
 * Contract for objects that store a Sign string and compute one from a hash argument.
 */
namespace DataTransferObjects
{
	public interface ISelfSigned
	{
		string Sign { get; set; }

		string MakeSign(string hash);
	}
}
