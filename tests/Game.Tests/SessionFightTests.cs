// The fight's rules through the Player's keys: A three times runs the combo (its third strike hits harder), strikes
// earn energy, and the super attack (D) is refused until the energy covers its cost.
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.shaqfu.Core;
using Xunit;

namespace Tests
{
	public class SessionFightTests
	{
		[Fact]
		public void TheComboRunsOnAAndTheSuperAttackNeedsEnergy()
		{
			PlayerJobs.Boot();
			PlayerJobs.NewGameToFight();
			var world = ((SessionGameMode)ShaqFuGame.Instance.CurrentGameMode).EntityWorld;
			var healths = world.ComponentsManager.GetComponentsMapByType<HealthComponent>();
			var energies = world.ComponentsManager.GetComponentsMapByType<EnergyComponent>();
			var names = world.ComponentsManager.GetComponentsMapByType<EntityComponent>();
			int thug = 0;
			while (!(names[thug].entityName == "Thug" && world.IsEntityActive(thug))) thug++;

			Assert.Equal(0f, energies[world.PlayerIndex].energy);
			PlayerJobs.Run("key A 30", "key A 30", "key A 30");
			Assert.Equal(12f, healths[thug].health);
			Assert.Equal(300f, energies[world.PlayerIndex].energy);
			PlayerJobs.Run("key D 30");
			Assert.Equal(12f, healths[thug].health);
			Assert.Equal(300f, energies[world.PlayerIndex].energy);

			// Two more strikes that land earn the super attack's cost; D then spends it on the thug.
			for (int i = 0; i < 6 && energies[world.PlayerIndex].energy < 500f; i++) PlayerJobs.Run("key A 30");
			float health = healths[thug].health;
			PlayerJobs.Run("key D");
			Assert.Equal(0f, energies[world.PlayerIndex].energy);
			Assert.True(healths[thug].health < health);
		}
	}
}
