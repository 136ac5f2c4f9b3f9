using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartReachesWorldWithTheGuestsData()
	{
		TestGame.StartToWorld();

		Inventory inventory = Global.Instance.GetInventory();
		Assert.True(0 < inventory.GetCharacterCount());
		Assert.True(TableManager.Instance._isLoaded);
	}
}
