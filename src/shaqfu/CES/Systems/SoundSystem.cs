/*
 * Gives entities audio through their SoundComponent's CustomSoundSource entries. SetupEntity binds
 * each source to an AudioSource on a named socket transform, or on the entity root, and hooks up
 * the entity's animator. Sources without customLoop are started there through AudioManager. Each
 * frame, ProcessEntities skips inactive entities and those with no sources. ProcessEntity then
 * handles only customLoop sources: it mirrors their play state into an animator bool and, once a
 * track has stopped, waits a random delay before starting the theme again.
 */
using System;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Utils.Extensions;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.Managers;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class SoundSystem : EntitySystem
    {
        private EventedList<GameObjectComponent> goComponents;
        private EventedList<SoundComponent> soundComponents;
        
        public SoundSystem() : base(typeof(SoundComponent))
        {
        }

        public SoundSystem(params Type[] types) : base(types)
        {
        }

        protected override void Begin()
        {
            base.Begin();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            soundComponents = entityWorld.ComponentsManager.GetComponentsMapByType<SoundComponent>();

        }

        /// <summary>
        /// Replaces the base iteration so that inactive entities, and those with a null or empty
        /// SoundSources list, never reach ProcessEntity.
        /// </summary>
        public override void ProcessEntities(int entitiesCount)
        {
            if (CachedEntities == null)
            {
                return;
            }
            for (int i = 0; i < CachedEntities.Count; i++)
            {
                int entityIndex = CachedEntities[i];
                if(!entityWorld.IsEntityActive(entityIndex) || soundComponents[entityIndex].SoundSources == null ||
                     soundComponents[entityIndex].SoundSources.Count <= 0) { continue; }
                ProcessEntity(entityIndex);
            }
        }

        public override void ProcessEntity(int entityIndex)
        {
            SoundComponent soundCmp = soundComponents[entityIndex];
            
            for (int i = 0; i < soundCmp.SoundSources.Count; i++)
            {
                CustomSoundSource customSound = soundCmp.SoundSources[i];
                // Sources without customLoop are only set up in SetupEntity and are not touched
                // here.
                if (!customSound.customLoop) { continue; }
                if (null != customSound.Animator && !string.IsNullOrEmpty(customSound.animBoolName))
                {
                    // The animator bool follows isPlaying every frame, but only when both an
                    // animator and a parameter name are present.
                    customSound.Animator.SetBool(customSound.animBoolName, customSound.AudioSource.isPlaying);
                }

                if (customSound.AudioSource.isPlaying) { continue; }

                // The countdown only runs while the source is silent. It starts at 0 from
                // SetupEntity, so the first silent frame goes below zero and starts a track at
                // once.
                customSound.TimeToNextTrack -= Time.deltaTime;
                if (customSound.TimeToNextTrack > 0) { continue; }
                // The next delay is drawn before the track starts, so it is used after this track
                // ends. For example, a range of 2 to 5 might give 3.4 seconds of silence.
                customSound.TimeToNextTrack = UnityEngine.Random.Range(customSound.nextDelayMin, customSound.nextDelayMax);
                AudioManager.Instance.SetupAudioSource(customSound.AudioSource, customSound.themeName, true, false);
            }

        }

        public override void SetupEntity(int entityIndex)
        {
            base.SetupEntity(entityIndex);
            
            // Looks the maps up directly rather than using the fields cached in Begin.
            GameObjectComponent goCmp = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>()[entityIndex];
            SoundComponent soundCmp = entityWorld.ComponentsManager.GetComponentsMapByType<SoundComponent>()[entityIndex];
            if (soundCmp.SoundSources == null) { return; }
            for (int i = 0; i < soundCmp.SoundSources.Count; i++)
            {
                CustomSoundSource cSource = soundCmp.SoundSources[i];
                
                string socketName = cSource.socketName;
                // An empty socket name uses the entity's root transform; otherwise the children
                // are searched recursively by name.
                Transform socket = (string.IsNullOrEmpty(socketName))? goCmp.transform : goCmp.transform.FindInChildrenRecursively(socketName);
                if (null == socket)
                {
                    Debug.LogError("Can't find socket for sound source: " + socketName);
                    continue;
                }
                // An existing AudioSource on the socket is reused, so sources that name the same
                // socket share one AudioSource.
                AudioSource audioSource = socket.GetComponent<AudioSource>();
                if (null == audioSource)
                    audioSource = socket.gameObject.AddComponent<AudioSource>();
                cSource.Animator = goCmp.animator;
                audioSource.rolloffMode = AudioManager.Instance.DefaultRollOff;
                cSource.AudioSource = audioSource;
                // Zero makes a custom-loop source start on its first processed frame in which it
                // is not playing.
                cSource.TimeToNextTrack = 0;
                if (!cSource.customLoop)
                    AudioManager.Instance.SetupAudioSource(audioSource, cSource.themeName, true, false);
            }
        }
    }
}
