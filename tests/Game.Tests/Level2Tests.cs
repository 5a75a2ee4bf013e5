// Level 2's enemies and machines through the Player's keys. Level 2 opens once Level 1 is won (the game's own
// UnlockLevel, as a player who has won it) and the test store's purchase is completed.
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.shaqfu.Core;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class Level2Tests
	{
		static void ToLevel2()
		{
			PlayerJobs.Boot();
			ShaqFuGame.Instance.Profile.UnlockLevel(2);
			PlayerJobs.Run("click SelectLevel", "click NextChapter", "click Buy");
			UnityEngine.Purchasing.IAPTestStore.CompletePurchase("unlock_levels");
			PlayerJobs.Run("frames 60", "click Play");
			PlayerJobs.WaitFor(PlayerJobs.AnyKeyPrompt);
			UnityEngine.Random.InitState(1);
			PlayerJobs.Run("key Space");
		}

		static int Find(string name)
		{
			var world = ((SessionGameMode)ShaqFuGame.Instance.CurrentGameMode).EntityWorld;
			var names = world.ComponentsManager.GetComponentsMapByType<EntityComponent>();
			int i = 0;
			while (!(names[i].entityName == name && world.IsEntityActive(i))) i++;
			return i;
		}

		[Fact]
		public void TheGunnerKeepsItsDistanceShootsAndIsBeaten()
		{
			ToLevel2();
			var world = ((SessionGameMode)ShaqFuGame.Instance.CurrentGameMode).EntityWorld;
			var healths = world.ComponentsManager.GetComponentsMapByType<HealthComponent>();
			var gos = world.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
			PlayerJobs.Run("hold RightArrow", "frames 30", "release RightArrow", "wait 6");
			int gunner = Find("Gunner"), shaq = world.PlayerIndex;
			Assert.True(healths[shaq].health < 100f);
			Assert.True(Mathf.Abs(gos[gunner].transform.position.x - gos[shaq].transform.position.x) > 1f);

			PlayerJobs.Run("key A 30", "key A 30", "key A 30", "wait 1", "key A 30", "key A 30");
			Assert.Equal(0f, healths[gunner].health);
		}
	}
}
