/// <summary>
/// The animals that walk by and that levels unlock.
/// </summary>
public enum Animals
{
	NONE,
	CHICKEN,
	DOG,
	DUCK,
	PEACOCK,
	TURTLE,
	BLUE_BIRD,
	PELICAN,
	WOODPECKER
}
