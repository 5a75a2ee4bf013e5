/*
 * Gives entities randomized materials: either a texture offset and scale selecting one cell of an
 * atlas grid, or a random color within per-channel ranges. Only entities whose
 * RandomParameterComponent is marked dirty are processed; ProcessEntity clears that flag
 * afterwards, and DeactivateEntity rerolls the parameters so the entity looks different when
 * reused. Each material entry targets either the entity root or a named child socket. Offset mode
 * reads its cell number from the parameter stored under the same key as the material entry.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Utils.Extensions;
using com.lordazo.shaqfu.CES.Components;
using System;
using UnityEngine;
using com.lordazo.shaqfu.Utils;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class RandomMaterialSystem : ActiveSystem
    {
        protected EventedList<RandomParameterComponent> randomParameterComponents;
        protected EventedList<RandomMaterialComponent> randomMaterialComponents;
        protected EventedList<GameObjectComponent> goComponents;

        public RandomMaterialSystem() : base(typeof(RandomMaterialComponent), typeof(RandomMaterialComponent)) { }

        protected override void Begin()
        {
            base.Begin();
            randomParameterComponents = entityWorld.ComponentsManager.GetComponentsMapByType<RandomParameterComponent>();
            randomMaterialComponents = entityWorld.ComponentsManager.GetComponentsMapByType<RandomMaterialComponent>();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
        }

        public override void ProcessEntity(int entityIndex)
        {
            var rpc = randomParameterComponents[entityIndex];
            var rmc = randomMaterialComponents[entityIndex];
            // Each entry applies its settings to the Renderer on the root transform or on the
            // named child; a missing socket is logged and that entry is skipped.
            foreach (var mat in rmc.materials)
            {
                Transform tr;
                if (string.IsNullOrEmpty(mat.Value.Socket))
                {
                    tr = goComponents[entityIndex].transform;
                }
                else
                {
                    tr = goComponents[entityIndex].transform.FindInChildrenRecursively(mat.Value.Socket);
                    if (null == tr)
                    {
                        Debug.LogError("Can't find socket: " + mat.Value.Socket + " at " + entityIndex);
                        continue;
                    }
                }
                var render = tr.GetComponent<Renderer>();
                // Reading Renderer.material gives this renderer its own material instance, so the
                // changes below do not affect other objects sharing the original.
                var material = render.material;
                  
                if (mat.Value.RandomType == RANDOM_MATERIAL_TYPE.OFFSET)
                {
                    // Offset mode needs a stored random parameter under the same key; without one
                    // the material is left as is.
                    if (randomParameterComponents[entityIndex].parameters == null)
                        continue;
                    if (!randomParameterComponents[entityIndex].parameters.ContainsKey(mat.Key))
                        continue;
                    var val = randomParameterComponents[entityIndex].parameters[mat.Key].Value;

                    foreach (var pro in mat.Value.PropertyNames)
                    {
                        // Cells are counted row by row; for integer values with CountX 4, CountY 2
                        // and val 6, the column is 2 and the row is 1, giving offset (0.5, 0.5)
                        // and scale (0.25, 0.5).
                        material.SetTextureOffset(pro, new Vector2((float)(val % mat.Value.CountX) / mat.Value.CountX, (float)(val / mat.Value.CountX) / mat.Value.CountY));
                        material.SetTextureScale(pro, new Vector2(1f / mat.Value.CountX, 1f / mat.Value.CountY));
                    }
                }
                else if (mat.Value.RandomType == RANDOM_MATERIAL_TYPE.COLOR)
                {
                    foreach (var pro in mat.Value.PropertyNames)
                    {
                        // Random.Range with int arguments excludes the maximum, so the +1 makes
                        // each channel bound inclusive, e.g. RedMin 100 and RedMax 200 give 100 to
                        // 200. Each property gets its own random color.
                        Color32 col = new Color32((byte)UnityEngine.Random.Range(mat.Value.RedMin, mat.Value.RedMax+1), 
                            (byte)UnityEngine.Random.Range(mat.Value.GreenMin, mat.Value.GreenMax+1), 
                            (byte)UnityEngine.Random.Range(mat.Value.BlueMin, mat.Value.BlueMax+1), 
                            (byte)UnityEngine.Random.Range(mat.Value.AlphaMin, mat.Value.AlphaMax+1));
                        material.SetColor(pro, col);
                    }
                }
                render.sharedMaterial = material;
            }
            // Clearing the flag makes ProcessActiveOnly skip this entity until its parameters are
            // marked dirty again.
            rpc.IsDirty = false;
            randomParameterComponents.SetElement(entityIndex, rpc);
        }

        public override void ProcessActiveOnly()
        {
            // Iterates backwards so RemoveIndexAt(i) does not skip entries.
            for (var i = ActiveEntities.Total - 1; i >= 0; i--)
            {
                if (!entityWorld.IsEntityActive(ActiveEntities.InnerList[i], true))
                {
                    ActiveEntities.RemoveIndexAt(i);
                    continue;
                }
                if (!randomParameterComponents[ActiveEntities.InnerList[i]].IsDirty)
                    continue;

                ProcessEntity(ActiveEntities.InnerList[i]);
            }
        }

        public override void DeactivateEntity(int entityIndex)
        {
            base.DeactivateEntity(entityIndex);
            // The map may still be null if deactivation happens before Begin has fetched it.
            if (randomParameterComponents == null)
                return;
            var c = randomParameterComponents[entityIndex];
            // Randomize rerolls the parameters for the entity's next activation.
            c.Randomize();
            randomParameterComponents.SetElement(entityIndex, c);
        }
    }
}
