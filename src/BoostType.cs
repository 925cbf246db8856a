/// <summary>
/// The three boost kinds that packs grant and levels unlock.
/// </summary>
public enum BoostType
{
	Arrow,
	Bomb,
	Magic
}
