// Tests of the framework's jobs (src/DRAROLOR), driven through its own classes as the game joins them.
using System;
using System.Collections.Generic;
using System.Linq;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.CES.Managers;
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Utils.Serialize;
using com.lordazo.DRAROLOR.Utils.States;
using com.lordazo.shaqfu.Core;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The tests that need a game rebuild the shared static singletons first, through NewGame or
	/// PlayerLoop.Reset, so no state carries over from an earlier test.
	/// </summary>
	public class FrameworkTests
	{
		/// <summary>
		/// Manager that records the lifecycle calls it receives, in order, so a test can compare
		/// the sequence a game mode sends it against an expected list.
		/// </summary>
		class ProbeManager : IGameModeManager, IUpdateable
		{
			public readonly List<string> Log = new List<string>();
			public void PreInit() { }
			public void Init() { }
			public void Activate() { Log.Add("Activate"); }
			public void PreDeactivate() { Log.Add("PreDeactivate"); }
			public void Deactivate() { Log.Add("Deactivate"); }
			/// <summary>
			/// Only the new state's name is logged, so a change to PLAY appears as "PLAY".
			/// </summary>
			public void PlayStateChanged(PlayStateTypes prevState, PlayStateTypes newState) { Log.Add(newState.ToString()); }
			public void Update() { Log.Add("Update"); }
			public void LateUpdate() { }
		}

		/// <summary>
		/// System over entities with a HealthComponent that does nothing but count how many
		/// entities it has processed.
		/// </summary>
		class HealthCounter : ActiveSystem
		{
			public int Processed;
			public HealthCounter() : base(typeof(HealthComponent)) { }
			public override void ProcessEntity(int i) { Processed++; }
		}

		/// <summary>
		/// Resets the player loop before adding a fresh ShaqFuGame, then sets the starting play
		/// state on Game.Instance's current game state.
		/// </summary>
		static ShaqFuGame NewGame(PlayStateTypes state)
		{
			PlayerLoop.Reset();
			ShaqFuGame game = new GameObject("Game").AddComponent<ShaqFuGame>();
			Game.Instance.CurrentGameState.SetPlayState(state);
			return game;
		}

		/// <summary>
		/// Returns how many times AllResourcesLoaded fired during the load; the handler is removed
		/// in finally so a throwing load does not leave it attached to the shared ResourceManager.
		/// </summary>
		static int LoadList(IEnumerable<ResourceObject> list)
		{
			int raised = 0;
			EventHandler counter = (s, e) => raised++;
			ResourceManager.Instance.AllResourcesLoaded += counter;
			try { ResourceManager.Instance.LoadResourcesList(list); }
			finally { ResourceManager.Instance.AllResourcesLoaded -= counter; }
			return raised;
		}

		[Fact]
		public void GameModeActivatesGetsUpdateAndIsDeactivatedBySwitch()
		{
			ShaqFuGame game = NewGame(PlayStateTypes.START);
			GameMode menu = new GameMode("MenuGameMode"), session = new GameMode("SessionGameMode");
			ProbeManager menuProbe = new ProbeManager(), sessionProbe = new ProbeManager();
			menu.AddManager("Probe", menuProbe);
			session.AddManager("Probe", sessionProbe);
			game.Modes.AddState(menu);
			game.Modes.AddState(session);

			// Trace: activation logs "Activate", game.Update logs "Update", and the play-state
			// change logs "PLAY".
			game.ActivateGameMode("MenuGameMode");
			game.Update();
			Game.Instance.CurrentGameState.SetPlayState(PlayStateTypes.PLAY);
			Assert.Same(menu, game.CurrentGameMode);
			Assert.Equal(new[] { "Activate", "Update", "PLAY" }, menuProbe.Log);

			// The switch sends the old mode PreDeactivate then Deactivate, and only the new mode
			// hears the later change to PAUSE.
			game.ActivateGameMode("SessionGameMode");
			game.Update();
			Game.Instance.CurrentGameState.SetPlayState(PlayStateTypes.PAUSE);
			Assert.Same(session, game.CurrentGameMode);
			Assert.Equal(StateStatusEnum.Deactivated, menu.Status);
			Assert.Equal(new[] { "Activate", "Update", "PLAY", "PreDeactivate", "Deactivate" }, menuProbe.Log);
			Assert.Equal(new[] { "Activate", "Update", "PAUSE" }, sessionProbe.Log);
		}

		[Fact]
		public void EntityWorldCreatesProcessesDeactivatesAndPoolsAnEntity()
		{
			NewGame(PlayStateTypes.PLAY);
			HealthCounter counter = new HealthCounter();
			EntityWorld world = new EntityWorld(new EWFactory(), new EntitySystem[] { counter }, new ActiveSystem[] { counter });
			world.Enable();
			EntitySL crate = new EntitySL { name = "crate", poolCount = 1, components = new[] {
				new ComponentSL { name = "HealthComponent", parameters = new[] { ParameterValueSL.CreateParameter("health", "5") } } } };

			// CreateEntitiesFromSave returns the created indices; poolCount 1 gives one crate,
			// whose GameObject is named "crate%" plus that index.
			int index = world.CreateEntitiesFromSave(EntitiesSL.CreateEntities("level", new[] { crate }))[0];
			Assert.Equal(5f, world.ComponentsManager.GetComponentsMapByType<HealthComponent>()[index].health);
			GameObject go = world.ComponentsManager.GetComponentsMapByType<GameObjectComponent>()[index].gameObject;
			Assert.Equal("crate%" + index, go.name);

			// The created entity waits free in the pool, so GetFreeEntity("crate") hands back the
			// same index.
			Assert.Equal(index, world.EntityPool.GetFreeEntity("crate"));
			Assert.True(world.EntityPool.HasFreeEntity("crate"));
			// Activation takes effect at LateUpdate: the Update right after it processes nothing,
			// and only the Update after LateUpdate brings Processed to 1.
			world.ActivateEntity(index);
			world.Update();
			Assert.Equal(0, counter.Processed);
			world.LateUpdate();
			world.Update();
			Assert.Equal(1, counter.Processed);
			Assert.True(go.activeSelf);

			// Deactivation also waits for LateUpdate; after it the count stays at 1, the
			// GameObject is inactive and the index is free in the pool again.
			world.DeactivateEntity(index);
			world.LateUpdate();
			world.Update();
			Assert.Equal(1, counter.Processed);
			Assert.False(go.activeSelf);
			Assert.True(world.EntityPool.IsEntityFree(index));
		}

		[Fact]
		public void SerializeUtilityRoundTripsXmlAndDeepClone()
		{
			EntitySL entity = new EntitySL { name = "orc", type = "actor", poolCount = 2, components = new[] {
				new ComponentSL { name = "HealthComponent", parameters = new[] { ParameterValueSL.CreateParameter("health", "7.5") } } } };
			// One copy goes through XML text and back, the other through DeepClone; each must be a
			// new object carrying the same field values.
			EntitySL[] copies =
			{
				SerializeUtility.XmlStr2Obj<EntitySL>(SerializeUtility.Obj2XmlStr(entity)),
				SerializeUtility.DeepClone(entity),
			};
			foreach (EntitySL copy in copies)
			{
				Assert.NotSame(entity, copy);
				Assert.Equal(new object[] { "orc", "actor", 2, "HealthComponent" }, new object[] { copy.name, copy.type, copy.poolCount, copy.components[0].name });
				Assert.Equal(entity.components[0].parameters[0], copy.components[0].parameters[0]);
			}
		}

		[Fact]
		public void PrefabEntriesDoNotStopAResourcesListAndAreCached()
		{
			PlayerLoop.Reset();
			// A fresh ResourceManager keeps cache entries from earlier tests from satisfying the
			// lookups below.
			PlayerJobs.FreshResourceManager();
			ResourcesListSL list = SerializeUtility.XmlStr2Obj<ResourcesListSL>("<ResourcesListSL><resources>"
				+ "<resource resourceType=\"Prefab\" resourceLocationType=\"Internal\" resourceFullName=\"T1Crate.prefab\"/>"
				+ "<resource resourceType=\"Prefab\" resourceLocationType=\"Internal\" resourceFullName=\"T1Barrel.prefab\"/>"
				+ "</resources></ResourcesListSL>");

			// Two prefab entries still end in exactly one AllResourcesLoaded event, and each is
			// then found under an ID built from its name and extension.
			Assert.Equal(1, LoadList(list.resourcesList));
			// EWFactory looks a prefab up in the cache before loading it.
			Assert.NotNull(ResourceManager.Instance.GetResourceByID(EntityWorld.CreateResourceID("T1Crate", "prefab")));
			Assert.NotNull(ResourceManager.Instance.GetResourceByID(EntityWorld.CreateResourceID("T1Barrel", "prefab")));
		}

		[Fact]
		public void SystemRunsOnlyInThePlayStatesOfItsFlags()
		{
			NewGame(PlayStateTypes.PAUSE);
			// ExecuteOnStates is a flag set: PLAY | PAUSE lets the system run in either state.
			HealthCounter counter = new HealthCounter { ExecuteOnStates = PlayStateTypes.PLAY | PlayStateTypes.PAUSE };
			EntityWorld world = new EntityWorld(new EWFactory(), new EntitySystem[] { counter }, new ActiveSystem[] { counter });
			world.Enable();
			// The world is marked complete so that the checks below turn on the play state alone.
			world.IsComplete = true;

			Assert.True(counter.CheckProcessing());
			// WIN is not among the flags, so processing is refused.
			Game.Instance.CurrentGameState.SetPlayState(PlayStateTypes.WIN);
			Assert.False(counter.CheckProcessing());
		}

		[Fact]
		public void ComponentMasksRoundTrip()
		{
			Type[] types = { typeof(HealthComponent), typeof(EnergyComponent), typeof(RotationComponent), typeof(TransformComponent),
				typeof(InputComponent), typeof(MecanimComponent), typeof(PrefabComponent), typeof(AIComponent), typeof(AutoDestroyComponent), typeof(StringsComponent) };
			// One mask combines every type's bit mask, sized by TotalBytesCount; decoding must
			// give back exactly the same types, compared in name order so the decoded order does
			// not matter.
			BitArrayMask all = new BitArrayMask(ComponentsBitManager.TotalBytesCount, types.Select(ComponentsBitManager.GetBitMaskFor).ToArray());
			// Ten types take bits in at least two bytes.
			Assert.Equal(types.OrderBy(t => t.Name), ComponentsBitManager.GetComponentsFromMask(all).OrderBy(t => t.Name));
		}

	}
}
