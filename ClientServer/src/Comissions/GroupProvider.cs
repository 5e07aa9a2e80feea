namespace Comissions
{
    /// <summary>
    /// Group a commission provider belongs to.
    /// </summary>
    public class GroupProvider
    {
    }
}
