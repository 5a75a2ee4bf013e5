/*
 * Offers the same ResumeEvent and LoadAndPlay signature as MovieViewController, but playback does
 * nothing. LoadAndPlay ends on its first step, SetupPlayback returns false, and the remaining
 * members have empty bodies. ResumeEvent fires only when OnResumeClick is called.
 */
using System;
using com.lordazo.shaqfu.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Model;
using com.lordazo.DRAROLOR.RMS;

namespace com.lordazo.shaqfu.GUI
{
	public class NativeXboxMovieViewController : BaseViewController
    {
        public event EventHandler<EventArgs> ResumeEvent;
     
		[SerializeField]
		private MovieViewController _movieViewController;
        [SerializeField]
        private AudioSource _audioSource;
        
        public void OnResumeClick()
        {
            InvokeResumeEvent();
        }

		protected virtual void InvokeResumeEvent()
		{
			var handler = this.ResumeEvent;
			if(null != handler) handler(this, EventArgs.Empty);
		}

		public override void Awake()
		{
			base.Awake();
		}

		void OnDestroy()
        {
        }

        /// <summary>
        /// Finishes at once, without fading, running backgroundAction or raising ResumeEvent.
        /// </summary>
        public IEnumerator LoadAndPlay(string movie, bool fadeOut = false, Action backgroundAction = null)
        {
			yield break;
        }

        void Reset()
        {

        }

        /// <summary>
        /// Returns false for every path.
        /// </summary>
        private bool SetupPlayback(string path)
        {
			return false;
        }

        void BeginPlaybackTime()
        {

        }

        private IEnumerator CallPluginAtEndOfFrames()
        {
			yield break;
        }

        void OnPlaybackFinish()
        {

        }

        IEnumerator EndPlayback()
        {
			yield break;
        }

        private void LoadSubtitlesData()
        {
          
        }

        private void SetSubtitles(string text)
		{
        }
    }
}
