using UnityEngine;

/// <summary>The grade steps of monster cards, as the grade numbers the data holds.</summary>
public class MonsterCardTable : MonoBehaviour
{
	public static class eGrade
	{
		public const int Normal = 1;
		public const int Rare = 2;
		public const int Hero = 3;
		public const int Legend = 4;
		public const int Master = 5;
	}
}
