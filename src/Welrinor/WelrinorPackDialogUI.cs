namespace Welrinor
{
	/// <summary>
	/// The dialog of a pack, drawn in the pack's theme, with the pack's reward.
	/// </summary>
	public class WelrinorPackDialogUI : WelrinorDialog.View
	{
		public enum Theme
		{
			WELCOME,
			PREMIUM,
			CHRISTMAS
		}
	}
}
