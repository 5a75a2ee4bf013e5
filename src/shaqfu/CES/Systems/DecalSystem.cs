/*
 * Orients crack decals: when an entity whose DecalComponent type is "crack" is set up or
 * deactivated, every direct child of its transform gets the same random yaw. Decals of any other
 * type are left untouched.
 */
namespace com.lordazo.shaqfu.CES.Systems
{
    using com.lordazo.DRAROLOR.CES.Components;
    using com.lordazo.DRAROLOR.CES.Systems;
    using com.lordazo.DRAROLOR.Utils.Collections;
    using com.lordazo.shaqfu.CES.Components;
    using System;
    using UnityEngine;
    using Random = UnityEngine.Random;

    public class DecalSystem : EntitySystem
    {
        private EventedList<GameObjectComponent> goComponents;
        private EventedList<DecalComponent> decalComponents;

        public DecalSystem() : base(new Type[] { typeof(DecalComponent) })
        {
        }

        public DecalSystem(params Type[] types) : base(types)
        {
        }

        public override void SetupEntity(int entityIndex)
        {
            base.SetupEntity(entityIndex);
            this.decalComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<DecalComponent>();
            switch (this.decalComponents[entityIndex].type) {
                case "crack":
                    this.SetupCrack(entityIndex);
                    break;
            }
        }

        private void SetupCrack(int entityIndex)
        {
            goComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            GameObjectComponent goComponent = goComponents[entityIndex];
            // Random.value lies in [0, 1], so the yaw spans 0 to 360 degrees. All children share
            // this one roll, with X fixed at 90 and Z at 0.
            float rotation = Random.value * 360;
            foreach (Transform child in goComponent.transform)
            {
                child.localEulerAngles = new Vector3(90, rotation, 0);
            }
        }

        /// <summary>
        /// Deactivation rolls a new yaw after the base deactivation has run, using the same "crack"
        /// type test as setup.
        /// </summary>
        public override void DeactivateEntity(int entityIndex)
        {
            base.DeactivateEntity(entityIndex);
            this.decalComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<DecalComponent>();
            if (this.decalComponents[entityIndex].type == "crack")
            {
                this.SetupCrack(entityIndex);
            }
        }

    }
}
