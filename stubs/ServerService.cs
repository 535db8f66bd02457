// Stand-in for the product's Windows service, which is not on this machine: it reports not
// installed and not running, and does nothing.
namespace QuabeNix.QuaneVik
{
	internal class ServerService
	{
		public static ServerService Current { get; } = new ServerService();

		public bool IsInstalled => false;

		public bool IsRunning => false;

		public void Start()
		{
		}

		public void Stop()
		{
		}

		public void Wait()
		{
		}
	}
}
