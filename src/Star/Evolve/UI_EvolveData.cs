/*
 * Holds no fields; UI_Evolve takes nothing from its open arguments.
 */
using QFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Star.Evolve
{
	public class UI_EvolveData : UIPanelData
	{
	}
}
