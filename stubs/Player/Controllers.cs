// The Player's part: placeholders for the fighters' animator controllers (art that is not here). Each lists the states
// the code and the data reach: a looping default locomotion state, one state per attack entered by its mod's trigger and
// as long as the mod, with the "start" event at the strike, the dash, the hit reaction and the death/finisher states. Only
// the bike's ride has a root speed (its clip's root motion).
using UnityEngine;

namespace Player
{
    public static class Controllers
    {
        public static RuntimeAnimatorController Shaq()
        {
            return Controller(
                State("Locomotion", 1f, null, true, "NoRootMotion", "CanJump"),
                Strike("Punch1", 0.4f), Strike("Punch2", 0.4f), Strike("Punch3", 0.5f),
                Strike("Power", 0.6f), Strike("Super", 0.8f),
                State("Dash", 0.3f, "Dash", false, "NoRootMotion"),
                State("Hit", 0.3f, "Hit", false),
                State("Finisher", 3.5f, "Finisher", false),
                Strike("Grab", 0.4f), Strike("Throw", 0.6f), Strike("Slam", 0.6f), Strike("Hook", 0.4f));
        }

        public static RuntimeAnimatorController Thug()
        {
            return Controller(
                State("Locomotion", 1f, null, true, "NoRootMotion", "CanJump"),
                Strike("Punch1", 0.6f),
                State("Hit", 0.3f, "Hit", false),
                State("Death", 2f, "Death", false));
        }

        /// <summary>The gunner: a shot, and the vanish whose "Teleport" event moves him across the view.</summary>
        public static RuntimeAnimatorController Gunner()
        {
            var vanish = State("Vanish", 0.8f, "Vanish", false);
            vanish.events.Add(new AnimationEvent { time = 0.5f, functionName = "OnStringEvent", stringParameter = "Teleport" });
            return Controller(
                State("Locomotion", 1f, null, true, "NoRootMotion", "CanJump"),
                Strike("Shoot", 0.6f), vanish,
                State("Hit", 0.3f, "Hit", false),
                State("Death", 2f, "Death", false));
        }

        /// <summary>The boss: a shot and the roar that starts a phase.</summary>
        public static RuntimeAnimatorController Boss()
        {
            return Controller(
                State("Locomotion", 1f, null, true, "NoRootMotion", "CanJump"),
                Strike("Shoot", 0.6f), Strike("Roar", 0.5f),
                State("Hit", 0.3f, "Hit", false),
                State("Death", 2f, "Death", false));
        }

        static RuntimeAnimatorController Controller(params AnimatorState[] states)
        {
            var controller = new RuntimeAnimatorController();
            controller.states.AddRange(states);
            controller.returnTriggers.Add("Reset");
            controller.returnTriggers.Add("FinisherEnd");
            return controller;
        }

        static AnimatorState State(string name, float length, string trigger, bool loop, params string[] tags)
        {
            return new AnimatorState { name = name, length = length, trigger = trigger, loop = loop, tags = tags };
        }

        /// <summary>An attack: the strike ("start") comes at half its length.</summary>
        static AnimatorState Strike(string trigger, float length)
        {
            var state = State(trigger, length, trigger, false);
            state.events.Add(new AnimationEvent { time = 0.5f, functionName = "OnStringEvent", stringParameter = "start" });
            return state;
        }

        /// <summary>The bike: it stands until its ride starts; the ride's clip moves it on along its own x.</summary>
        public static RuntimeAnimatorController Bike()
        {
            var ride = State("Ride", 1f, "Ride", true);
            ride.rootSpeed = new Vector3(8f, 0f, 0f);
            return Controller(State("Idle", 1f, null, true), ride);
        }

        /// <summary>A crate: it stands, shakes under a strike and breaks.</summary>
        public static RuntimeAnimatorController Crate()
        {
            return Controller(
                State("Idle", 1f, null, true),
                State("Hit", 0.3f, "Hit", false),
                State("Death", 1f, "Death", false));
        }
    }
}
