/*
 * Holds no fields; Slots takes nothing from its open arguments.
 */
using QFramework;

namespace Star.Evolve
{
	public class SlotsData : UIPanelData
	{
	}
}
