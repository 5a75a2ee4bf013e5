/*
 * Keeps the game's settings: a config loaded from settings.config, optionally replaced by a saved
 * section, is cached as named parameters that can be read as typed values, changed and saved back.
 * Changes to Instant parameters apply at once; others are staged in changedParameters until
 * ApplyChanges runs, or are dropped by CancelChanges. Two listener tables exist: one is told when
 * a value is applied, the other when a value is only staged. Loading can finish before the UI
 * exists, so applying waits for InitUI, which the game calls after Init.
 */
using UnityEngine;
using System.Collections.Generic;

using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.DRAROLOR.RMS;

using com.lordazo.shaqfu.Core;

namespace com.lordazo.DRAROLOR.Core
{
	public class GameSettings
	{
		/// <summary>
		/// Name-to-parameter cache built by CacheSettings; null until a config has been cached,
		/// which every lookup checks through HasParamWithName.
		/// </summary>
		protected Dictionary<string, SettingsParam> settingsDictionary;
		protected Dictionary<string, LinkedList<System.EventHandler<SettingsEventArgs>>> handlersDictionary;
		protected Dictionary<string, LinkedList<System.EventHandler<SettingsEventArgs>>> changedHandlersDictionary;
		/// <summary>
		/// Set by InitUI; until then loaded settings are cached but not applied.
		/// </summary>
		protected bool isCreated;

		public const string SectionName = "Settings";

		protected Dictionary<string, string> changedParameters = new Dictionary<string,string>();
				
		public ConfigSL CurrentSettings {get; set;}
		public virtual void Init()
		{
			CurrentSettings = DefaultSettings;
			CacheSettings();

			// On PS4 the saved settings are read only once platform storage reports it is loaded;
			// elsewhere that step runs at once.
			if (Application.platform == RuntimePlatform.PS4)
				Events.EventExtension.AddGlobalEventListener(this, Events.gEvents.OnPlatformStorageLoaded, OnStorageReady);
			else 
				OnStorageReady(null);	
		}

		public void OnStorageReady (Events.EventObject eventObject)
		{
			// With a saved section the result arrives later in OnSettingsLoaded; without one the
			// defaults are applied here.
			if (SaveImplementation.HasSection(SectionName))
				SaveImplementation.LoadSectionAsync<ConfigSL>(SectionName, OnSettingsLoaded);
			else
			{	
				CurrentSettings = DefaultSettings;
				CacheSettings();
				TryApply();
			}			
		}

		void CacheSettings ()
		{
			if (CurrentSettings != null)
			{
				settingsDictionary = new Dictionary<string, SettingsParam>();
				foreach (ParameterValueSL s in CurrentSettings.data) {
					// Duplicate names keep the first entry, and an empty defaultValue falls back
					// to the current value, so a param stored with value 1 and no default gets
					// default 1.
					if (!settingsDictionary.ContainsKey(s.Name))
						settingsDictionary.Add(s.Name, new SettingsParam(s.Name, s.value.ToString(), s.type, !string.IsNullOrEmpty(s.defaultValue) ? s.defaultValue : s.value.ToString()));			
				}
			}
		}

		ConfigSL DefaultSettings {
			get {
				// Each read builds a new request for settings.config, loads it and returns its
				// deserialized ConfigSL.
				ResourceObject ro = new ResourceObject(ResourceTypes.XML, ResourceLocationTypes.Internal, "settings.config");	
				ResourceManager.Instance.LoadResource(ref ro);

				return (ConfigSL)ro.DeserializedObject;
			}
		}

		public void ForceSetSettings(ConfigSL settings) {
			OnSettingsLoaded(settings);
		}

		void OnSettingsLoaded(ConfigSL obj)
		{	
			// A saved config without data falls back to the defaults; otherwise it is merged with
			// the defaults through MergeOver.
			if(obj != null && obj.data != null)
			{
				CurrentSettings = obj;
				CurrentSettings.MergeOver(DefaultSettings);
			}
			else
				CurrentSettings = DefaultSettings;

			CacheSettings();
			TryApply();
		}

		void TryApply ()
		{
			if (!isCreated)
				return;

			ApplyChanges(true);
		}
		public virtual void InitUI ()
		{	
			isCreated = true;
			TryApply();
		}

		public bool HasParamWithName(string paramName)
		{
			if(string.IsNullOrEmpty(paramName))
				return false;
			else if(settingsDictionary == null)
				return false;
			return settingsDictionary.ContainsKey(paramName);
		}

		public SettingsParam GetParamWithName(string paramName)
		{
			if(HasParamWithName(paramName))
				return settingsDictionary[paramName];
			// An unknown name gets a new empty SettingsParam rather than null.
			return new SettingsParam();
		}

		public T GetParamValue<T>(string paramName)
		{
			if(HasParamWithName(paramName))
				return (T)System.Convert.ChangeType(settingsDictionary[paramName].value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
			return default(T);
		}

		public T GetChangedParamValue<T>(string paramName)
		{
			// A staged value that is not yet applied is preferred over the cached one.
			if(changedParameters.ContainsKey(paramName))
				return (T)System.Convert.ChangeType(changedParameters[paramName], typeof(T), System.Globalization.CultureInfo.InvariantCulture);
			return GetParamValue<T>(paramName);
		}

		public virtual void OverrideParamDefault(string paramName, string value)
		{
			if(HasParamWithName(paramName))
			{
				SettingsParam s = settingsDictionary[paramName];
				s.defaultValue = value;
                // The param is read, changed and stored back, so the new default holds whether
                // SettingsParam is a value type or a reference type; unknown names are ignored.
                settingsDictionary[paramName] = s;
			}
		}

		public T GetDefaultParamValue<T>(string paramName)
		{
			if(HasParamWithName(paramName))
				return (T)System.Convert.ChangeType(settingsDictionary[paramName].defaultValue, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
			return default(T);
		}

		public virtual void OnParamDefault(string paramName, bool invokeChange = false)
		{
			OnParamChange(paramName, GetDefaultParamValue<string>(paramName), invokeChange);
		}

		public virtual void OnParamChange(string paramName, string paramValue, bool invokeChange = false)
		{
			// Instant params are applied, copied into CurrentSettings and saved at once unless the
			// platform is PLAY_STATION; anything else, including unknown names, is staged.
			if(HasParamWithName(paramName) && GetParamWithName(paramName).paramType == ParamTypes.Instant)
			{
				ApplyParam(paramName, paramValue, true, true);
				ParameterValueSL p = CurrentSettings.GetItemByName<ParameterValueSL>(paramName);
				// CurrentSettings must hold an item with this name, since the result is used
				// without a null check.
				p.value = settingsDictionary[paramName].value;
				p.defaultValue = settingsDictionary[paramName].defaultValue;

				if (ShaqFuGame.Instance.currentPlatform != PLATFORM.PLAY_STATION)
					SerializeSettings();
			}
			else 
			{
				if(changedParameters.ContainsKey(paramName))
					changedParameters[paramName] = paramValue;
				else
					changedParameters.Add(paramName, paramValue);

				// invokeChange notifies only the listeners for staged values.
				if(invokeChange)
					InvokeDelegatesOnParamChange(paramName, true);
			}
		}
				
		public virtual void ApplyChanges(bool save = false)
		{
			if(changedParameters.Count > 0)
			{
				foreach(string key in changedParameters.Keys)
				{
					// Staged names missing from the cache are skipped, because ApplyParam looks
					// them up without a check. Applied listeners of these params fire here and
					// again in the loop below.
					if(HasParamWithName(key))
						ApplyParam(key, changedParameters[key], true, true);
				}
				changedParameters.Clear();
			}
			// After staging is cleared, every cached param, changed or not, is written back into
			// CurrentSettings and its applied listeners fire.
			foreach(string key in settingsDictionary.Keys)
			{
				ParameterValueSL p = CurrentSettings.GetItemByName<ParameterValueSL>(key);
				p.value = settingsDictionary[key].value;
				p.defaultValue = settingsDictionary[key].defaultValue;

				InvokeDelegatesOnParamChange(key, false);
			}
			// save is true when TryApply calls this, so each settings load after InitUI also
			// writes the settings back.
			if(save)
				SerializeSettings();
		}

		public virtual void CancelChanges()
		{
			changedParameters.Clear();
		}

		public void AddParamDelegate(string paramName, System.EventHandler<SettingsEventArgs> eventDelegate, bool changed = false)
		{
			if(!changed)
			{
				if(handlersDictionary == null)
					handlersDictionary = new Dictionary<string, LinkedList<System.EventHandler<SettingsEventArgs>>>();
			}
			else
			{
				if(changedHandlersDictionary == null)
					changedHandlersDictionary = new Dictionary<string, LinkedList<System.EventHandler<SettingsEventArgs>>>();
			}
			

			Dictionary<string, LinkedList<System.EventHandler<SettingsEventArgs>>> workDictionary;
			if(!changed)
				workDictionary = handlersDictionary;
			else
				workDictionary = changedHandlersDictionary;

			if (!workDictionary.ContainsKey(paramName))
				workDictionary.Add(paramName, new LinkedList<System.EventHandler<SettingsEventArgs>>());
			// A delegate already listed for the name is not added twice.
			if(!workDictionary[paramName].Contains(eventDelegate))
				workDictionary[paramName].AddLast(eventDelegate);
		}

		public void RemoveParamDelegate(string paramName, System.EventHandler<SettingsEventArgs> eventDelegate, bool changed = false)
		{
			Dictionary<string, LinkedList<System.EventHandler<SettingsEventArgs>>> workDictionary;
			if(!changed)
				workDictionary = handlersDictionary;
			else
				workDictionary = changedHandlersDictionary;

			if(workDictionary == null)
				return;
			if(!workDictionary.ContainsKey(paramName))
				return;
			if(workDictionary[paramName].Contains(eventDelegate))
				workDictionary[paramName].Remove(eventDelegate);
		}

		protected void InvokeDelegatesOnParamChange(string paramName, bool changed = false)
		{
			if(!changed)
			{
				if(handlersDictionary != null && HasParamWithName(paramName) && handlersDictionary.ContainsKey(paramName))
				{
					LinkedListNode<System.EventHandler<SettingsEventArgs>> node = handlersDictionary[paramName].First;
					while(node != null)
					{
						// The next node is taken before the call, so a listener may remove itself
						// during notification.
						LinkedListNode<System.EventHandler<SettingsEventArgs>> next = node.Next;
						if(node.Value != null)
							node.Value(this, new SettingsEventArgs(settingsDictionary[paramName]));
						node = next;
					}
				}
			}
			else
			{
				if(changedParameters.ContainsKey(paramName) && changedHandlersDictionary != null && changedHandlersDictionary.ContainsKey(paramName))
				{
					// For a name missing from the cache, the staged value is used as the default
					// and the type is Unknown.
					SettingsParam param = new SettingsParam(paramName, 
							                                changedParameters[paramName], 
							                                HasParamWithName(paramName) ? settingsDictionary[paramName].paramType : ParamTypes.Unknown, 
							                                HasParamWithName(paramName) ? settingsDictionary[paramName].defaultValue : changedParameters[paramName]);
					LinkedListNode<System.EventHandler<SettingsEventArgs>> node = changedHandlersDictionary[paramName].First;
					while(node != null)
					{
						LinkedListNode<System.EventHandler<SettingsEventArgs>> next = node.Next;
						if(node.Value != null)
							node.Value(this, new SettingsEventArgs(param));
						node = next;
					}
				}
			}
		}

		protected virtual void ApplyParam(string paramName, string paramValue, bool changeValue = false, bool invokeChange = false)
		{
			if(changeValue)
			{	
				// With changeValue the name must be in the cache, since it is indexed directly.
				SettingsParam param = settingsDictionary[paramName];
				param.value = paramValue;
				settingsDictionary[paramName] = param;
			}
						
			if(invokeChange)
				InvokeDelegatesOnParamChange(paramName);
		}

		protected virtual void SerializeSettings()
		{	
			SaveImplementation.SaveObjectToXML(SectionName, CurrentSettings);
		}

		public static int CreateResourceID(string rName, string rType = "config")
		{
			// IDs come from the name and type with the locale fixed to EN; rType defaults to
			// config.
			return ResourceObject.GetIDByNameAndType(rName, rType, "EN");
		}
	}
}
