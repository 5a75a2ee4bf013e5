/*
 * Plays dialogue lines one at a time, each paired with a voice-over. While no "Sound" modifier is
 * active, ProcessEntity first runs down the component's Timer. It then either shows the next
 * localized line and attaches a "Sound" modifier for that line's voice-over, or closes the
 * dialogue once every item has been shown. A StopCurrent request made while a sound is playing
 * removes the modifier and hides the text.
 */
namespace com.lordazo.shaqfu.CES.Systems
{
    using com.lordazo.DRAROLOR.CES.Components;
    using com.lordazo.DRAROLOR.CES.Systems;
    using com.lordazo.DRAROLOR.Utils.Collections;
    using com.lordazo.shaqfu.CES.Components;
    using com.lordazo.shaqfu.CES.Components.Mods;
    using com.lordazo.shaqfu.Core;
    using com.lordazo.shaqfu.Managers;
    using com.lordazo.shaqfu.Model;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class DialogueSystem : EntitySystem
    {
        private EventedList<DialogueComponent> dialogueComponents;
        private EventedList<ModComponent> modComponents;

        public DialogueSystem() : base(new Type[] { typeof(DialogueComponent) })
        {
        }

        public DialogueSystem(params Type[] types) : base(types)
        {
        }

        protected override void Begin()
        {
            base.Begin();
            this.dialogueComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<DialogueComponent>();
            this.modComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
        }

        public override void ProcessEntities(int entitiesCount)
        {
            if (this.CachedEntities == null) return;

            for (int i = 0; i < this.CachedEntities.Count; i++)
            {
                int index = this.CachedEntities[i];
                // Entities are skipped when they are inactive or when they have neither a dialogue
                // nor a pending stop request.
                if (this.entityWorld.IsEntityActive(index) == false || (this.dialogueComponents[index].Dialogue == null && this.dialogueComponents[index].StopCurrent == false))
                {
                    continue;
                }
                this.ProcessEntity(index);
            }
        }

        public override void ProcessEntity(int entityIndex)
        {
            DialogueComponent dialogueComponent = this.dialogueComponents[entityIndex];
            // An active "Sound" modifier holds the dialogue on its current line. The next line is
            // shown only once that modifier is no longer active.
            if (this.modComponents[entityIndex].IsActive("Sound") == false)
            {
                if (dialogueComponent.Timer > 0)
                {
                    // A positive Timer delays the next line: it counts down by deltaTime and the
                    // frame ends after it is written back.
                    dialogueComponent.Timer -= Time.deltaTime;
                    this.dialogueComponents.SetElement(entityIndex, dialogueComponent);
                    return;
                }
                
                var hudManager = ShaqFuGame.Instance.SessionHud;
                // Example: with two items, SpeechIndex goes 0, 1, 2 as lines are shown. At 2 the
                // HUD is sent "{REMOVE_HINT}", StartDialogue(null) clears the dialogue, and the
                // audio transitions to the "Game" snapshot.
                if (dialogueComponent.Dialogue == null || dialogueComponent.SpeechIndex >= dialogueComponent.Dialogue.items.Count)
                {
                    hudManager.ShowDialogue("{REMOVE_HINT}");
                    dialogueComponent.StartDialogue(null);
                    AudioManager.Instance.TransitionToSnapshots("Game", 0);
                }
                else
                {
                    DialogueItem item = dialogueComponent.Dialogue.items[dialogueComponent.SpeechIndex];
                    hudManager.ShowDialogue(Localization.Substitute(item.Text));
                    dialogueComponent.SpeechIndex++;

                    // The voice-over is placed in the "soundTriggers" list of the new modifier.
                    // While that modifier stays active, the else branch below handles the entity.
                    BaseMod soundMod = new BaseMod("Sound") { StringListValues = new Dictionary<string, List<string>>() { { "soundTriggers", new List<string> { item.VoiceOver } } } };
                    var modComponent = this.modComponents[entityIndex];
                    modComponent.AddModifier(soundMod);
                }
                // StopCurrent is also cleared here, so a stop request that arrives while no sound
                // is playing has no further effect.
                dialogueComponent.StopCurrent = false;
                this.dialogueComponents.SetElement(entityIndex, dialogueComponent);
            }
            else
            {
                // Stopping removes the modifier and hides the text but keeps Dialogue and
                // SpeechIndex. Once "Sound" is no longer active and the Timer allows, the
                // following line is shown.
                if (dialogueComponent.StopCurrent == true)
                {
                    dialogueComponent.StopCurrent = false;
                    this.modComponents[entityIndex].RemoveModifier("Sound", true);
                    this.dialogueComponents.SetElement(entityIndex, dialogueComponent);

                    var hudManager = ShaqFuGame.Instance.SessionHud;
                    hudManager.ShowDialogue("{REMOVE_HINT}");
                }
            }
        }
    }
}
