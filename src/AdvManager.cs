using Welrinor;

public class AdvManager : WelrinorSingletonSafe<AdvManager>
{
	/// <summary>
	/// A player who has paid for anything sees no ads.
	/// </summary>
	public bool IsPremiumUser()
	{
		return WelrinorSingleton<LocalAnalytics>.Instance.LocalData.Dollars > 0;
	}
}
