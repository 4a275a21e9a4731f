/*
 * Empty data type for the sheep matching panel, carrying no fields.
 */
using QFramework;

namespace Star.Evolve
{
	public class UI_SheepData : UIPanelData
	{
	}
}
