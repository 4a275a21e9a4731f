/*
 * Holds no fields; UI_Battle takes nothing from its open arguments.
 */
using QFramework;

namespace Star.Evolve
{
	public class UI_BattleData : UIPanelData
	{
	}
}
