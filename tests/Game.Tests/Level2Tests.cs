// Level 2's enemies and machines through the Player's keys. Level 2 opens once Level 1 is won (the game's own
// UnlockLevel and UnlockChapter, as a player who has won it and reached the chapter) and the test store's purchase is completed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Ai;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class Level2Tests
	{
		/// <summary>Level 2 from its chapter's checkpoint (0 or 1), in play, the game's random numbers seeded.</summary>
		static StringWriter ToLevel2(int chapter = 0)
		{
			var output = new StringWriter();
			PlayerJobs.Boot(null, output);
			ShaqFuGame.Instance.Profile.UnlockLevel(2);
			ShaqFuGame.Instance.Profile.UnlockChapter(2, chapter);
			PlayerJobs.Run("click SelectLevel", "click NextChapter", "click Buy");
			UnityEngine.Purchasing.IAPTestStore.CompletePurchase("unlock_levels");
			PlayerJobs.Run("frames 60");
			for (int i = 0; i < chapter; i++) PlayerJobs.Run("click NextCheckpoint");
			PlayerJobs.Run("click Play");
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

		/// <summary>
		/// Fights the enemy as a player would (at most 80 moves): while it may be struck, walks up to it when it is far and
		/// runs the combo (or the key given), turned to it, when it stands in reach (else waits for it to come to its slot by him); while it
		/// may not, keeps off its line.
		/// </summary>
		static void Fight(int enemy, Func<bool> done, Func<bool> strike, string key = "key A 30")
		{
			int shaq = World.PlayerIndex;
			for (int i = 0; i < 80 && !done() && Health(shaq) > 0f; i++)
			{
				Vector3 to = Position(enemy) - Position(shaq);
				string facing = to.x > 0f ? "RightArrow" : "LeftArrow";
				if (!strike()) Step(Mathf.Abs(to.z) < 1.2f ? (to.z > 0f ? "DownArrow" : "UpArrow") : null, 10);
				else if (Mathf.Abs(to.x) > 2.5f) Step(facing, 5);
				else if (Mathf.Abs(to.x) < 0.4f || Mathf.Abs(to.x) > 1.9f || Mathf.Abs(to.z) > 0.9f) Step(null, 10);
				else PlayerJobs.Run("hold " + facing, "frames 1", "release " + facing, key, key, key);
			}
			Assert.True(done());
		}

		/// <summary>Holds the arrow for the frames (or only lets them run).</summary>
		static void Step(string arrow, int frames)
		{
			PlayerJobs.Run(arrow == null ? new[] { "frames " + frames } : new[] { "hold " + arrow, "frames " + frames, "release " + arrow });
		}

		[Fact]
		public void TheGunnerKeepsItsDistanceShootsAndIsBeatenThenTheTeleportCarriesThePlayerOn()
		{
			var output = ToLevel2();
			PlayerJobs.Run("hold RightArrow", "frames 10", "release RightArrow");
			int gunner = Find("Gunner"), shaq = World.PlayerIndex;
			// It takes its slot and shoots the player, who stands still.
			PlayerJobs.Run("wait 4");
			Assert.True(Health(shaq) < 100f);
			Assert.True(Mathf.Abs(Position(gunner).x - Position(shaq).x) > 1f);
			// On its line (its slot follows the player), walked into as it shoots and struck twice in quick succession after
			// the shot, it vanishes: it jumps across the view.
			var battle = World.ComponentsManager.GetComponentsMapByType<BattleComponent>();
			PlayerJobs.Run("hold DownArrow", "frames 1", "release DownArrow");
			Until(() => battle[gunner].InAttackState(), "frames 5");
			string toward = Position(gunner).x > Position(shaq).x ? "RightArrow" : "LeftArrow";
			PlayerJobs.Run("hold " + toward, "key A 30", "key A 30");
			Assert.Equal(10f, Health(gunner));
			float stood = Position(gunner).x;
			Until(() => Mathf.Abs(Position(gunner).x - stood) > 3f, "frames 1");
			PlayerJobs.Run("release " + toward);
			Fight(gunner, () => Health(gunner) == 0f, () => true);

			// To the teleport pad (x 8), which waits for the zone's end and moves the player to the next checkpoint.
			Func<bool> teleported = () => Position(shaq).x > 30f;
			Until(() => !ZoneManager.Instance.IsZoneActive() || teleported(), "wait 1");
			for (int i = 0; i < 120 && !teleported(); i++)
			{
				Vector3 p = Position(shaq);
				Step(Mathf.Abs(p.z) > 2f ? (p.z > 0f ? "DownArrow" : "UpArrow") : p.x > 8f ? "LeftArrow" : "RightArrow", 5);
			}
			Assert.InRange(Position(shaq).x, 34f, 50f);
			Assert.Contains("Player: audio Teleport plays", output.ToString());
		}

		[Fact]
		public void TheBossTurnsToItsBulletHellAndItsDanceAsItsHealthFallsAndBeatenPlaysTheWinMovieAndTheCredits()
		{
			var output = ToLevel2(1);
			int boss = Find("Boss"), shaq = World.PlayerIndex;
			Assert.Contains("BossName: Boss", PlayerJobs.Views());
			var phases = new List<AIBieberState>();
			var bieber = World.ComponentsManager.GetComponentsMapByType<AIBieberComponent>();
			Func<bool> dancing = () =>
			{
				var state = bieber[boss].currentState;
				if (phases.Count == 0 || phases[phases.Count - 1] != state) phases.Add(state);
				return state == AIBieberState.DancePhase;
			};
			// Struck in its simple phase only, so that it lives on to its dance.
			Fight(boss, dancing, () => bieber[boss].currentState == AIBieberState.SimplePhase);
			Assert.Equal(AIBieberState.SimplePhase, phases[0]);
			Assert.Equal(AIBieberState.BulletHellPhase, phases[1]);
			Assert.Contains("EnemyDancePoints: ", PlayerJobs.Views());

			// The player dances beside it (A, S, E, D at 2, 3, 4 and 5 s): three steps in time, D for E missed.
			var dance = World.ComponentsManager.GetComponentsMapByType<DanceComponent>();
			foreach (var step in new[] { "A 2", "S 3", "D 4", "D 5" })
			{
				float at = float.Parse(step.Substring(2), System.Globalization.CultureInfo.InvariantCulture);
				for (int frame = 0; frame < 300 && dance[shaq].CurrentTime < at - 0.03f; frame++) PlayerJobs.Run("frames 1");
				PlayerJobs.Run("key " + step.Substring(0, 1) + " 0");
			}
			Assert.Contains("PlayerDancePoints: 300 points", PlayerJobs.Views());

			// Its dance over, it is beaten as it was struck before, off its bullet hell.
			Fight(boss, () => Health(boss) == 0f, () => bieber[boss].currentState != AIBieberState.BulletHellPhase);
			// Its bar on the HUD fell as it was struck, and is hidden once it is beaten.
			Assert.Matches(@"BossFloat 1 \|(.*\n)*.*BossFloat 0\.\d \|", output.ToString());
			Assert.DoesNotContain("BossFloat", output.ToString().Split('\n').Last(l => l.StartsWith("Fight:")));

			// The final level won: its win movie plays, then the credits roll.
			PlayerJobs.Run("wait 3");
			Assert.Contains("Subtitles: The boss is beaten.", PlayerJobs.Views());
			PlayerJobs.Run("wait 6");
			Assert.Contains("== CreditsViewController (CreditsView) <- input", PlayerJobs.Views());
		}

		[Fact]
		public void TheLaserTurretActivatorComesOnNearTheCameraItsBeamHurtsAndItGoesOffPastIt()
		{
			var output = ToLevel2(2);
			// The turret at x 106 is pooled, not placed: the activator manager switches it on within its gap of the camera,
			// it spawns its beam's end across the floor's depth, and draws the beam once its start delay has run.
			Assert.DoesNotContain("Laser:", output.ToString());
			Until(() => output.ToString().Contains("Laser: LaserTurret"), "frames 10");
			Assert.Contains(" (106, 1, 3) - (106, 1, -3)", output.ToString());
			int turret = Find("LaserTurret"), shaq = World.PlayerIndex;

			// Walked through, the beam hurts; walked on, the camera follows and the turret, out of its reach, goes off.
			PlayerJobs.Run("hold RightArrow");
			Assert.InRange(Health(shaq), 1f, 99f);
			Until(() => !World.IsEntityActive(turret), "frames 10");
			PlayerJobs.Run("release RightArrow");
			Assert.Contains("Laser: LaserTurret%" + turret + " off", output.ToString());
		}
		[Fact]
		public void ThePowerAttacksHookStrikesThrownOutAndEndsTheStrikeOnceBack()
		{
			ToLevel2();
			PlayerJobs.Run("hold RightArrow", "frames 10", "release RightArrow");
			int gunner = Find("Gunner"), shaq = World.PlayerIndex;
			Fight(gunner, () => Health(gunner) < 20f, () => true, "key S 0");
			Assert.Equal(15f, Health(gunner));
			// The fighter struck is pulled before the player (1.2 ahead of him), not onto him.
			PlayerJobs.Run("frames 20");
			Vector3 pulled = Position(gunner) - Position(shaq);
			Assert.InRange(Mathf.Abs(pulled.x), 1f, 1.4f);
			Assert.InRange(pulled.z, -0.2f, 0.2f);
			// Thrown again: it goes out (the animator's Hook float) and, back in his hand, ends the strike before the strike's own 1.5 s.
			var animator = World.ComponentsManager.GetComponentsMapByType<GameObjectComponent>()[shaq].animator;
			var battle = World.ComponentsManager.GetComponentsMapByType<BattleComponent>();
			Until(() => !battle[shaq].InAttackState(), "frames 10");
			PlayerJobs.Run("key S 10");
			Assert.True(animator.GetFloat("Hook") > 0.3f);
			PlayerJobs.Run("frames 60");
			Assert.False(battle[shaq].InAttackState());
			Assert.Equal(0f, animator.GetFloat("Hook"));
		}
	
		[Fact]
		public void ABikeCrossesOnAFreeLaneStrikesThePlayerOnItHidesOffCameraComesBackFromTheOtherSideAndDeadFreesItsLane()
		{
			var output = ToLevel2(2);
			int shaq = World.PlayerIndex;
			// On past the laser into the bikes' zone (x 130 to 150, three lanes across the floor's depth), to stand on the middle lane.
			PlayerJobs.Run("hold RightArrow");
			var names = World.ComponentsManager.GetComponentsMapByType<EntityComponent>();
			var bikes = World.ComponentsManager.GetComponentsMapByType<AIBikeComponent>();
			var gos = World.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
			Func<int, float> view = e => Camera.main.WorldToViewportPoint(Position(e)).x;
			// Shown once its AI has taken it from where the wave placed it.
			Func<int, bool> shown = e => gos[e].gameObject.activeSelf && bikes[e].currentState != AIBikeState.None;
			int rider = -1, entries = 0, strikes = 0;
			bool walking = true, exitedLeft = false, wasShown = false, otherShown = false;
			float hiddenAt = 0f, health = Health(shaq);
			for (int frame = 0; frame < 3600 && !otherShown; frame++)
			{
				// The wave's two bikes.
				int[] pair = Enumerable.Range(0, World.EntitiesBitMask.Count).Where(e => names[e].entityName == "Bike" && World.IsEntityActive(e)).ToArray();
				if (rider < 0) rider = pair.FirstOrDefault(shown, -1);
				Vector3 p = Position(shaq), b = rider < 0 ? p : Position(rider);
				if (rider >= 0)
				{
					int other = pair[0] == rider ? pair[1] : pair[0];
					if (shown(rider) && !wasShown)
					{
						// It enters off camera on a lane's centre, the first time on the side away from the player, then on the side it left by.
						Assert.Contains(Mathf.Round(b.z * 100f) / 100f, new[] { -2f, 0f, 2f });
						Assert.False(shown(other));
						if (entries++ == 0) Assert.True(view(rider) > 1f && b.x > p.x && bikes[rider].currentSide == AIBikeSide.Right);
						else Assert.True(exitedLeft ? view(rider) < 0f : view(rider) > 1f);
						// Back after its rotateDelay (2 s).
						if (entries > 1) Assert.InRange(Time.time - hiddenAt, 1.98f, 2.04f);
					}
					if (!shown(rider) && wasShown && Health(rider) > 0f)
					{
						// Hidden once off camera.
						exitedLeft = view(rider) < 0f;
						Assert.True(exitedLeft || view(rider) > 1f);
						hiddenAt = Time.time;
					}
					wasShown = shown(rider);
					otherShown = shown(other);
				}
				if (Health(shaq) < health)
				{
					// Only a bike on his lane strikes him (the laser hurts him once on the way).
					if (p.x > 120f) Assert.InRange(b.z - p.z, -1f, 1f);
					strikes += p.x > 120f ? 1 : 0;
					health = Health(shaq);
				}
				float dx = b.x - p.x;
				bool coming = rider >= 0 && wasShown && Health(rider) > 0f && (bikes[rider].currentSide == AIBikeSide.Left) == (dx < 0f);
				if (walking && p.x > 134f) { PlayerJobs.Run("key RightArrow 0"); walking = false; }
				else if (!walking && coming && Mathf.Abs(b.z - p.z) < 0.5f && Mathf.Abs(dx) < 4.5f) PlayerJobs.Run("key " + (dx > 0f ? "RightArrow" : "LeftArrow") + " 0", "key A 6");
				else PlayerJobs.Run("frames 1");
			}
			// Struck to death, it frees its lane: the other bike, which waited for one, enters.
			Assert.True(otherShown && strikes > 0 && entries > 1);
			Assert.Equal(0f, Health(rider));
			PlayerJobs.Run("wait 1");
			Assert.Matches(@"\| Bike \([^)]*\) health (10 \| Bike \([^)]*\) health 0|0 \| Bike \([^)]*\) health 10)", output.ToString());
		}
	}
}
