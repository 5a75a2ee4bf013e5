/*
 * Actor state component: Restore resets the per-life flags and timers, while ApplyDefault only
 * marks the component as created.
 */
using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
    public struct ActorComponent : IDefaultValueComponent
    {
        public float RemoveTimer { get; set; }
        public bool IsDead { get; set; }
        public bool IsInteractiveDead { get; set; }
        public bool IsWaveEnemy { get; set; }
        public bool DontStayInScene { get; set; }
        public bool ShouldNotIncreaseDeadCount { get; set; }
        public bool isDestroyable;
        public string statsAPI;
        public string zoneName;
        public string lookupName;
        public bool lookupAutoIncrement;
        public string lookupGroup;
        public int armed;
        public string bossName;
        public string finisherOrder;
        public string DeathTrigger { get; set; }
        public float ChangeLayerZ { get; set; }
        public float DamageScale { get; set; }
        public bool IsBakerEffect { get; set; }
        public string actorType;
        public bool IsHellEffect { get; set; }
        public bool hellEffectAvailable;
        public bool IsCreated { get; set; }
        public bool StatsUpdated { get; set; }

        public void Restore()
        {
            // Leaves IsCreated, DeathTrigger, DamageScale and every public field untouched, so
            // authored configuration survives a restore.
            RemoveTimer = 0f;
            IsDead = false;
            IsWaveEnemy = false;
            IsInteractiveDead = false;
            DontStayInScene = false;
            // Reset to positive infinity rather than to zero, unlike the other values here.
            ChangeLayerZ = float.PositiveInfinity;
            ShouldNotIncreaseDeadCount = false;
            IsBakerEffect = false;
            IsHellEffect = false;
            StatsUpdated = false;
        }
        public void ApplyDefault(int entityIndex = -1)
        {
            // Sets only IsCreated; the flags that Restore clears are not reset here.
            IsCreated = true;
        }
    }
}
