/*
 * Empty panel data that Main's OnInit accepts, or creates when none is given.
 */
using QFramework;

namespace Star.Evolve
{
	// Generate Id:7e7a2f73-1244-43ef-a942-861d3a9ca652
	public class MainData : UIPanelData
	{
		public MainData()
		{
		}
	}
}
