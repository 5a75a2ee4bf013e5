/*
 * Names the sections of saved data. There are no explicit values, so members count from 0 in
 * order: Unknown is 0, and reordering them changes the numbers.
 */
using JsonFx.Json;
using UnityEngine;

namespace com.lordazo.DRAROLOR.RMS
{
    public enum SaveSections
    {
        Unknown,
        Ship,
        Profile,
        Modifiers,
        Shops,
        Minings,
        RollResults,
        Event,
        EventAction,
        Sandbox,
        Galaxy,
        News
    }
}
