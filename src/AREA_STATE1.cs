// How an area shows on the world map (CompWorld._isPossibleSearchWorld).
public enum AREA_STATE1
{
	LOCK = 0,
	OPEN = 1,
	SEARCH_POSSIBLE = 2,
}
