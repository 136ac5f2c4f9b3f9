// What cash is spent on, as the buy popup reports it.
public class FinanceManager
{
	public enum FinanceType
	{
		None = 0,
		Expolore = 9,
	}
}
