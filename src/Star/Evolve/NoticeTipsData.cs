/*
 * Carries a notice's type, title, text and the commands its buttons send.
 */
using QFramework;

namespace Star.Evolve
{
	public class NoticeTipsData : UIPanelData
	{
		public int type = -1;
		public string title;
		public string content;
		public AbstractCommand okCommand;
		public AbstractCommand yesCommand;
		public AbstractCommand noCommand;
	}
}
