namespace Welrinor
{
	/// <summary>
	/// An entry of the game's shop.
	/// </summary>
	public class ShoppingItem
	{
	}
}
