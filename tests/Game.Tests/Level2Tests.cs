// Level 2's enemies and machines through the Player's keys. Level 2 opens once Level 1 is won (the game's own
// UnlockLevel, as a player who has won it) and the test store's purchase is completed.
using System;
using System.Collections.Generic;
using System.IO;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.shaqfu.CES.Components.Ai;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class Level2Tests
	{
		static StringWriter ToLevel2()
		{
			var output = new StringWriter();
			PlayerJobs.Boot(null, output);
			ShaqFuGame.Instance.Profile.UnlockLevel(2);
			PlayerJobs.Run("click SelectLevel", "click NextChapter", "click Buy");
			UnityEngine.Purchasing.IAPTestStore.CompletePurchase("unlock_levels");
			PlayerJobs.Run("frames 60", "click Play");
			PlayerJobs.WaitFor(PlayerJobs.AnyKeyPrompt);
			UnityEngine.Random.InitState(1);
			PlayerJobs.Run("key Space");
			return output;
		}

		static EntityWorld World
		{
			get { return ((SessionGameMode)ShaqFuGame.Instance.CurrentGameMode).EntityWorld; }
		}

		static int Find(string name)
		{
			var names = World.ComponentsManager.GetComponentsMapByType<EntityComponent>();
			int i = 0;
			while (!(names[i].entityName == name && World.IsEntityActive(i))) i++;
			return i;
		}

		static float Health(int entity)
		{
			return World.ComponentsManager.GetComponentsMapByType<HealthComponent>()[entity].health;
		}

		static Vector3 Position(int entity)
		{
			return World.ComponentsManager.GetComponentsMapByType<GameObjectComponent>()[entity].transform.position;
		}

		/// <summary>Types the lines again until done (at most 40 times).</summary>
		static void Until(Func<bool> done, params string[] lines)
		{
			for (int i = 0; i < 40 && !done(); i++)
			{
				PlayerJobs.Run(lines);
			}
			Assert.True(done());
		}

		[Fact]
		public void TheGunnerShootsTheTeleportCarriesThePlayerAndTheBossChangesPhases()
		{
			var output = ToLevel2();
			PlayerJobs.Run("hold RightArrow", "frames 30", "release RightArrow");
			int gunner = Find("Gunner"), shaq = World.PlayerIndex;
			Until(() => Health(shaq) < 100f, "wait 1");
			Assert.True(Mathf.Abs(Position(gunner).x - Position(shaq).x) > 1f);
			Until(() => Health(gunner) == 0f, "key A 30", "key A 30", "key A 30", "wait 1");

			// To the teleport pad (x 8), which waits for the zone's end and moves the player to the next checkpoint.
			Func<bool> teleported = () => output.ToString().Contains("Player: audio Teleport plays");
			Until(() => !ZoneManager.Instance.IsZoneActive() || teleported(), "wait 1");
			string toPad = Position(shaq).x > 8f ? "LeftArrow" : "RightArrow";
			PlayerJobs.Run("hold " + toPad);
			Until(teleported, "frames 10");
			PlayerJobs.Run("release " + toPad);
			Assert.InRange(Position(shaq).x, 34f, 41f);

			// The boss: its bullet hell, then its dance, as its health falls.
			int boss = Find("Boss");
			var phases = new List<AIBieberState>();
			var bieber = World.ComponentsManager.GetComponentsMapByType<AIBieberComponent>();
			PlayerJobs.Run("hold RightArrow", "frames 40", "release RightArrow");
			// Struck in its simple phase only, so that it lives on to its dance.
			for (int i = 0; i < 80 && !phases.Contains(AIBieberState.DancePhase) && Health(shaq) > 0f; i++)
			{
				var state = bieber[boss].currentState;
				if (phases.Count == 0 || phases[phases.Count - 1] != state) phases.Add(state);
				PlayerJobs.Run(state == AIBieberState.SimplePhase ? "key A 30" : "frames 30");
			}
			Assert.Equal(AIBieberState.SimplePhase, phases[0]);
			Assert.Equal(AIBieberState.BulletHellPhase, phases[1]);
			Assert.Equal(AIBieberState.DancePhase, phases[phases.Count - 1]);
			Assert.Contains("DancePoints: 0 points", PlayerJobs.Views());
		}
	}
}
