// How an area shows on the world map (CompWorld._isPossibleSearchWorld).
public enum AREA_STATE1
{
	LOCK = -1,
	OPEN = 1,
	SEARCH_POSSIBLE = 2,
}
