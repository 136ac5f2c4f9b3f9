// World._state of a world the player may start exploring.
public enum WORLD_STATE
{
	NONE = 0,
	SEARCHABLE = 1,
}
