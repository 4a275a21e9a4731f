/*
 * Empty data payload passed to the random event panel.
 */
using QFramework;

namespace Star.Evolve
{
	public class UI_RandomEventData : UIPanelData
	{
	}
}
