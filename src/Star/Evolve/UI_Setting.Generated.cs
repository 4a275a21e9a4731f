/*
 * Empty data type the settings panel accepts when opened.
 */
using QFramework;

namespace Star.Evolve
{
	public class UI_SettingData : UIPanelData
	{
	}
}
