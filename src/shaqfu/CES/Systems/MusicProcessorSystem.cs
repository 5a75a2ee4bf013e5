/*
 * Keeps the game's main music theme in line with each active music-processor entity. Each frame an
 * entity asks for the theme on top of its stackMusic, or its DefaultMusicTheme when the stack is
 * empty, and the AudioManager is only told to switch when that differs from the current theme. The
 * system also runs while paused, so the music follows state changes made during pause.
 */
using System;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.shaqfu.Managers;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class MusicProcessorSystem : EntitySystem
    {
        protected EventedList<GameObjectComponent> goComponents;

        protected EventedList<MusicProcessorComponent> musicProcessorComponents;

        public MusicProcessorSystem() : base (typeof(MusicProcessorComponent))
        {
            // Adding PAUSE keeps this system processing while the game is paused.
            ExecuteOnStates = PlayStateTypes.PLAY | PlayStateTypes.PAUSE;
        }

        public MusicProcessorSystem (params Type[] types) : base (types)
        {
        }

        protected override void Begin ()
        {
            base.Begin ();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent> ();
            musicProcessorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<MusicProcessorComponent> ();
        }

        /// <summary>
        /// Null or empty themes are ignored, and SetMainTheme is only called on a change, so asking
        /// for the same theme every frame triggers at most one switch.
        /// </summary>
        private void SetupMusicTheme (string theme)
        {
            if (string.IsNullOrEmpty (theme)) {
                return;
            }

            var currentTheme = AudioManager.Instance.CurrentMainTheme;

            if (theme != currentTheme) {
                AudioManager.Instance.SetMainTheme (theme);
            }

        }

        /// <summary>
        /// The pushed theme overrides the default; once the stack is emptied the default theme is
        /// requested again on the next frame.
        /// </summary>
        public override void ProcessEntity (int i)
        {
            if (musicProcessorComponents [i].stackMusic.Count <= 0) {
                SetupMusicTheme (musicProcessorComponents [i].DefaultMusicTheme);
            } else {
                SetupMusicTheme (musicProcessorComponents [i].stackMusic.Peek ());

            }
        }

        /// <summary>
        /// entitiesCount is not used; the cached entity list is walked directly, inactive entities
        /// are skipped, and if several entities ask for different themes, the last one processed in
        /// the frame wins.
        /// </summary>
        public override void ProcessEntities (int entitiesCount)
        {
            if (CachedEntities == null) {
                return;
            }

            for (int i = 0; i < CachedEntities.Count; i++) {
                var entityIndex = CachedEntities [i];

                if (!entityWorld.IsEntityActive (entityIndex, false)) {
                    continue;
                }

                ProcessEntity (entityIndex);
            }
        }
    }
}
