// The Player's part: what the screen shows of the level's machines, printed when it changes: each laser beam drawn (a line
// renderer with its two ends) and each beam that is no longer drawn.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Player
{
    public static class MachinesView
    {
        static readonly Dictionary<LineRenderer, string> last = new Dictionary<LineRenderer, string>();

        public static void PrintIfChanged(TextWriter output)
        {
            var shown = new HashSet<LineRenderer>();
            foreach (var line in Object.FindObjectsOfType<LineRenderer>())
            {
                if (line.positionCount < 2 || line.GetPosition(0) == line.GetPosition(1)) continue;
                shown.Add(line);
                string text = "Laser: " + line.name + " " + P(line.GetPosition(0)) + " - " + P(line.GetPosition(1));
                string before;
                if (!last.TryGetValue(line, out before) || before != text)
                {
                    last[line] = text;
                    output.WriteLine(text);
                }
            }
            foreach (var line in new List<LineRenderer>(last.Keys))
            {
                if (shown.Contains(line)) continue;
                last.Remove(line);
                output.WriteLine("Laser: " + line.name + " off");
            }
        }

        static string P(Vector3 v)
        {
            return "(" + v.x.ToString("0.#", CultureInfo.InvariantCulture) + ", " + v.y.ToString("0.#", CultureInfo.InvariantCulture) + ", " + v.z.ToString("0.#", CultureInfo.InvariantCulture) + ")";
        }
    }
}
