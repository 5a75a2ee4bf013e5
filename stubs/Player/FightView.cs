// The Player's part: what the screen shows of a fight, printed when it changes: the HUD's health bars (the MobileControl
// animator's ShaqFloat, EnemyFloat and BossFloat, the avatar of the player's form and the Diesel bar) and each fighter in the camera's view with its name, position and health.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Text;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.GUI;
using UnityEngine;

namespace Player
{
    public static class FightView
    {
        static string last = "";
        static readonly List<Vector3> lastPositions = new List<Vector3>();

        public static void PrintIfChanged(TextWriter output)
        {
            var session = ShaqFuGame.Instance != null ? ShaqFuGame.Instance.CurrentGameMode as SessionGameMode : null;
            var hud = session != null ? Object.FindObjectOfType<MobileControl>() : null;
            var world = session != null ? session.EntityWorld : null;
            var healths = world != null ? world.ComponentsManager.GetComponentsMapByType<HealthComponent>() : null;
            if (hud == null || healths == null || Camera.main == null)
            {
                last = "";
                lastPositions.Clear();
                return;
            }
            var animator = hud.GetComponent<Animator>();
            var sb = new StringBuilder("Fight: ShaqFloat ").Append(F(animator.GetFloat("ShaqFloat"))).Append(", EnemyFloat ").Append(F(animator.GetFloat("EnemyFloat")));
            // The boss's bar, the avatar the HUD shows for the player's form, and the Diesel form's bar.
            if (animator.GetBool("Boss")) sb.Append(", BossFloat ").Append(F(animator.GetFloat("BossFloat")));
            if (animator.GetBool("Shaqtus")) sb.Append(", avatar Shaqtus");
            if (animator.GetBool("Diesel")) sb.Append(", avatar Diesel, DieselFloat ").Append(F(animator.GetFloat("DieselFloat")));
            var names = world.ComponentsManager.GetComponentsMapByType<EntityComponent>();
            var gos = world.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            var positions = new List<Vector3>();
            // Printed when a health or the fighters change, or a fighter has moved a unit: small steps on the spot are not.
            var key = new StringBuilder(sb.ToString());
            for (int i = 0; i < world.EntitiesBitMask.Count; i++)
            {
                // A hidden fighter (its object inactive) is not on screen.
                if (!world.IsEntityActive(i) || !healths[i].IsCreated || gos[i].gameObject == null || !gos[i].gameObject.activeInHierarchy) continue;
                Vector3 p = gos[i].transform.position;
                float x = Camera.main.WorldToViewportPoint(p).x;
                if (x < 0f || x > 1f) continue;
                positions.Add(p);
                key.Append(" | ").Append(names[i].entityName).Append(' ').Append(F(healths[i].health));
                sb.Append(" | ").Append(names[i].entityName).Append(" (").Append(F(p.x)).Append(", ").Append(F(p.y)).Append(", ").Append(F(p.z)).Append(") health ").Append(F(healths[i].health));
            }
            string line = key.ToString();
            bool moved = positions.Count != lastPositions.Count || positions.Where((p, i) => Vector3.Distance(p, lastPositions[i]) >= 1f).Any();
            if (line != last || moved)
            {
                last = line;
                lastPositions.Clear();
                lastPositions.AddRange(positions);
                output.WriteLine(sb.ToString());
            }
        }

        static string F(float v)
        {
            return (Mathf.Abs(v) < 0.05f ? 0f : v).ToString("0.#", CultureInfo.InvariantCulture);
        }
    }
}
