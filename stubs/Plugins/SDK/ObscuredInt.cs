// Stand-in for the CodeStage Anti-Cheat toolkit: ObscuredInt, an int kept hidden in memory; here it holds the value as it is.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		readonly int _value;

		ObscuredInt(int value)
		{
			_value = value;
		}

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt(value);
		}

		public static implicit operator int(ObscuredInt value)
		{
			return value._value;
		}

		public override string ToString()
		{
			return _value.ToString();
		}
	}
}
