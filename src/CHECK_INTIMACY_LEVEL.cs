// Intimacy ids run 1 to 5 (TableManager.GetIntimacyID); an explore row asking for LEVEL6 can
// never be reached by intimacy.
public enum CHECK_INTIMACY_LEVEL
{
	LEVEL6 = 6,
}
