/*
 * Drives the attack choices of AI actors that carry an AIAttackComponent, once per frame.
 * ProcessEntities skips the whole pass while no player is found or a cutscene runs, and passes on
 * only active wave enemies or actors without a zone name. ProcessEntity advances the timers, then
 * tries a health attack, a special order attack and the regular timed attacks in that order, and
 * stops at the first that fires.
 */
using com.lordazo.DRAROLOR.CES;
using com.lordazo.DRAROLOR.Utils;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.CES.Helpers;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Ai;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.CES.Systems;

namespace com.lordazo.shaqfu.CES.Systems.Ai
{
    public class AIAttackSystem : AIActorSystem
    {
        protected EventedList<AIAttackComponent> aiAttackComponents;
        protected EventedList<ModComponent> cModComponents;
        protected EventedList<ActorComponent> cAiComponents;

        public AIAttackSystem()
            : base(typeof(AIComponent), typeof(AIAttackComponent))
        {
        }

        protected override void Begin()
        {
            base.Begin();
            aiAttackComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AIAttackComponent>();
            cModComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            cAiComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
        }

        public override void ProcessEntity(int entityIndex)
        {
			// A limit of 0 or less turns this off. Otherwise all modifiers on this entity are
			// cleared once the zone's live count reaches the limit: with a limit of 5, 5 live
			// entities clear them and 4 do not.
			if(aiAttackComponents[entityIndex].maxLiveDropAttack > 0) {
				if(ZoneManager.Instance.LiveIndexes.Total >= aiAttackComponents[entityIndex].maxLiveDropAttack) {
					ModComponent mc = cModComponents[entityIndex];
					mc.Clear();
					cModComponents.SetElement(entityIndex, mc);
				}
			}
			
            UpdateTimers(entityIndex);
			
			// do not do another attack if health attack executed already
			if(DoHealthAttack(entityIndex)) return;
			
			// check order attacks
			AIAttackOrderObject? specialAction = GetCheckSpecialAction(entityIndex);
			if(specialAction.HasValue){
				// The special order waits while an "Attack" modifier is active. It uses timer slot
				// 0 unless IgnoreTimer is set, and needs line of attack unless AnyPoint is set.
				if(!cModComponents[entityIndex].IsActive("Attack")) {
					AIAttackOrderObject aO = specialAction.Value;
					if(aO.IgnoreTimer || CanAttackByTimer(entityIndex, 0)) {
						if(aO.AnyPoint || InLineOfAttack(entityIndex, 0)) {
							DoAction(entityIndex, specialAction.Value, 0);
							return;
						}
					}
				}
			}
				
			// check timer and attack
			int attackCount = GetAttackCount(entityIndex);
			// Slots are tried from 0 upward. Attack returning true ends the loop, so at most one
			// regular attack starts per frame.
			for(int i = 0; i<attackCount; ++i) {		
				if(!CanAttackByTimer(entityIndex, i)) continue;
				if(Attack(entityIndex, i, true)) break;
			}
        }

        // ON EACH FRAME
        public override void ProcessEntities(int entitiesCount)
        {
			if(!CanFindPlayer()) return;
			// IsCutsceneActive is nullable, and null counts as no cutscene.
			if(ZoneManager.Instance.IsCutsceneActive != null) {
			   if((bool)ZoneManager.Instance.IsCutsceneActive) return;
		   	}			
            for (int i = 0; i < cachedTotal; i++)
            {
                int entityIndex_0 = cachedIndexes[i];
                if (!entityWorld.IsEntityActive(cachedIndexes[i]))
                    continue;
                // An actor with a zoneName that is not a wave enemy is skipped here.
                if (!cAiComponents[entityIndex_0].IsWaveEnemy && !string.IsNullOrEmpty(cAiComponents[entityIndex_0].zoneName))
                    continue;
                ProcessEntity(entityIndex_0);
            }
        }
    }
}
