/*
 * Animates an entity's local scale from ScaleFrom to ScaleTo over a countdown timer, and puts the
 * original scale back when the entity is deactivated.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;

using com.lordazo.shaqfu.CES.Components;

using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class ScalerSystem : ActiveSystem
    {
        private EventedList<GameObjectComponent> goComponents;
        private EventedList<ScalerComponent> scalerComponents;
        
        public ScalerSystem() : base(new [] { typeof(ScalerComponent) })
        {
        }
 
        protected override void Begin()
        {
            base.Begin();
            this.goComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            this.scalerComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<ScalerComponent>();
        } 
         

        public override void ProcessEntity(int entityIndex)
        {
            if (this.scalerComponents[entityIndex].IsDisabled)
            {
                return;
            }
            // A finished or unstarted timer (zero or less) and a zero ScaleTo both mean there is
            // nothing to animate.
            if (this.scalerComponents[entityIndex].Timer <= 0)
            {
                return;
            }
            if (this.scalerComponents[entityIndex].ScaleTo == Vector3.zero)
            {
                return;
            }

            ScalerComponent scalerComponent = this.scalerComponents[entityIndex];
            scalerComponent.Timer -= Time.deltaTime;
            if (scalerComponent.Timer <= 0f)
            {
                // On expiry the timer is pinned at 0 and the scale snaps exactly to ScaleTo, which
                // also stops further processing.
                scalerComponent.Timer = 0;
                this.goComponents[entityIndex].transform.localScale = scalerComponent.ScaleTo; 
            }
            else
            {
                // The blend factor is the remaining fraction of the timer, so it runs from 1
                // (ScaleFrom) down to 0 (ScaleTo). For example, a time of 2 with 0.5 left gives
                // 0.25, three quarters of the way to ScaleTo; Clamp01 keeps the factor in range if
                // Timer exceeds time.
                this.goComponents[entityIndex].transform.localScale = Vector3.Lerp(scalerComponent.ScaleTo, scalerComponent.ScaleFrom, Mathf.Clamp01(scalerComponent.Timer/scalerComponent.time));
            }
            this.scalerComponents.SetElement(entityIndex, scalerComponent);
        }

        public override void DeactivateEntity(int entityIndex)
        {
            // Returns early if Begin has not yet cached the component maps.
            if (this.scalerComponents == null)
            {
                return;
            }
            ScalerComponent scalerComponent = this.scalerComponents[entityIndex];
            // A zero OrigScale counts as not recorded, so the current scale is kept.
            if (scalerComponent.OrigScale != Vector3.zero)
            {
                this.goComponents[entityIndex].transform.localScale = scalerComponent.OrigScale;
            }

            // Resets the component's fields to their defaults before it is stored back.
            scalerComponent.ApplyDefault(-1);
            this.scalerComponents.SetElement(entityIndex, scalerComponent);
        }
    }
}
