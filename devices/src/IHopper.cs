/*
 * Hopper contract with one call that takes and returns an int.
 */
namespace devices
{
    public interface IHopper
    {
        int ReturnCoins(int t);
    }
}
