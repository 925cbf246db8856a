using System;

namespace Welrinor
{
	/// <summary>
	/// A dialog on screen. Closed gives the label of the button that closed it, or null for the close
	/// button.
	/// </summary>
	public interface IWelrinorDialog
	{
		event Action<string> Closed;

		void SubscribeClosed(Action<string> closed);
	}
}
