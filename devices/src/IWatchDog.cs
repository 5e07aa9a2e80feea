/*
 * Watchdog contract: start, stop, life call, GSM clearing, PC reset and a work loop.
 */
namespace devices
{
	public interface IWatchDog
	{
		bool Start();
		bool Stop();
		bool Life();

    bool ClearGSM();
    bool ResetPC();
    void WorkCircle();
	}
}
