/*
 * Concrete Voe mailbox that VoeMailboxBase.CreateFrom returns when the section exists.
 */
using App.Configuration;
using App.Layout;

namespace SyvoLioInitDefinitions
{
	internal class VoeMailbox : VoeMailboxBase
	{
		public VoeMailbox(LayoutItem settings)
			: base(settings)
		{
		}

		public void Settings()
		{
		}
	}
}
