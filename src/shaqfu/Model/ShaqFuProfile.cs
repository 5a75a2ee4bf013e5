using System;
using System.Collections.Generic;
using System.Globalization;
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.DRAROLOR.Utils.Serialize;

namespace com.lordazo.shaqfu.Model
{
	/// <summary>
	/// The player's progress, kept in the "Profile" save section as an entity list: one entity per
	/// profile, whose "Profile" component holds the parameters difficulty, purchased, levels
	/// (unlocked level indexes), purchasedLevels (levels playable without the purchase),
	/// chapters (unlocked "level:chapter" pairs), points (points per level index), characters
	/// (unlocked character names) and movies (played movie names). Every change is written into
	/// ProfileSL at once, so flushing the save section stores it.
	/// </summary>
	public class ShaqFuProfile
	{
		private const string DEFAULT_PROFILE_RESOURCE = "default_profile.entity";
		private const string PROFILE_COMPONENT = "Profile";

		private const string PARAM_DIFFICULTY = "difficulty";
		private const string PARAM_PURCHASED = "purchased";
		private const string PARAM_LEVELS = "levels";
		private const string PARAM_PURCHASED_LEVELS = "purchasedLevels";
		private const string PARAM_CHAPTERS = "chapters";
		private const string PARAM_POINTS = "points";
		private const string PARAM_CHARACTERS = "characters";
		private const string PARAM_MOVIES = "movies";

		private ComponentSL profileComponent;

		/// <summary>
		/// Index of the profile entity in use.
		/// </summary>
		public int currentProfile;

		/// <summary>
		/// The save section object: a copy of the entity list the profile was made from, so a
		/// cached default_profile.entity stays unchanged; null starts one empty profile.
		/// </summary>
		public EntitiesSL ProfileSL { get; private set; }

		public ShaqFuProfile(EntitiesSL profileSL)
		{
			ProfileSL = profileSL != null
				? SerializeUtility.DeepClone(profileSL)
				: EntitiesSL.CreateEntities(SaveSections.Profile.ToString(), new EntitySL[0]);
			Change(currentProfile);
		}

		/// <summary>
		/// Makes the profile entity at that index the current one, adding empty profiles up to it
		/// when the list is shorter.
		/// </summary>
		public void Change(int profileIndex)
		{
			if (ProfileSL.entities == null)
			{
				ProfileSL.entities = new EntitySL[0];
			}
			while (ProfileSL.entities.Length <= profileIndex)
			{
				EntitySL entity = new EntitySL();
				entity.name = PROFILE_COMPONENT + ProfileSL.entities.Length;
				List<EntitySL> entities = new List<EntitySL>(ProfileSL.entities);
				entities.Add(entity);
				ProfileSL.entities = entities.ToArray();
			}

			currentProfile = profileIndex;
			EntitySL profileEntity = ProfileSL.entities[profileIndex];

			profileComponent = null;
			if (profileEntity.components != null)
			{
				profileComponent = Array.Find(profileEntity.components, component => component.name == PROFILE_COMPONENT);
			}
			if (profileComponent == null)
			{
				profileComponent = new ComponentSL();
				profileComponent.name = PROFILE_COMPONENT;
				List<ComponentSL> components = profileEntity.components != null ? new List<ComponentSL>(profileEntity.components) : new List<ComponentSL>();
				components.Add(profileComponent);
				profileEntity.components = components.ToArray();
			}
		}

		/// <summary>
		/// Writes the profile section to the save storage now.
		/// </summary>
		public void Save()
		{
			SaveImplementation.SaveObjectToXML(SaveSections.Profile.ToString(), ProfileSL);
		}

		/// <summary>
		/// Puts the current profile back to the default profile, keeping the purchase.
		/// </summary>
		public void Reset()
		{
			bool purchased = GetParam(PARAM_PURCHASED).GetBool;

			var resource = ResourceManager.Instance.LazyLoadResource(
				new ResourceObject(ResourceTypes.XML, ResourceLocationTypes.Internal, DEFAULT_PROFILE_RESOURCE));
			EntitiesSL defaultSL = resource.Empty ? null : (EntitiesSL)resource.DeserializedObject;

			profileComponent.parameters = new ParameterValueSL[0];
			if (defaultSL != null && defaultSL.entities != null && defaultSL.entities.Length > currentProfile)
			{
				ComponentSL defaultComponent = defaultSL.entities[currentProfile].components == null ? null
					: Array.Find(defaultSL.entities[currentProfile].components, component => component.name == PROFILE_COMPONENT);
				if (defaultComponent != null && defaultComponent.parameters != null)
				{
					profileComponent.parameters = SerializeUtility.DeepClone(defaultComponent.parameters);
				}
			}

			if (purchased)
			{
				GetParam(PARAM_PURCHASED).value = bool.TrueString.ToLowerInvariant();
			}
		}

		#region Progress

		public int Difficulty
		{
			get { return GetParam(PARAM_DIFFICULTY).GetInt; }
			set { GetParam(PARAM_DIFFICULTY).value = value.ToString(CultureInfo.InvariantCulture); }
		}

		/// <summary>
		/// True once a chapter was started or points were scored.
		/// </summary>
		public bool DoesProgressExist()
		{
			if (GetValues(PARAM_CHAPTERS).Length > 0)
			{
				return true;
			}
			foreach (string points in GetValues(PARAM_POINTS))
			{
				if (ParseInt(points) > 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A chapter is open when it was unlocked itself; the first chapter of an unlocked level
		/// is open too.
		/// </summary>
		public bool IsChapterUnlocked(int level, int chapter)
		{
			return HasValue(PARAM_CHAPTERS, ChapterKey(level, chapter))
				|| (chapter == 0 && HasValue(PARAM_LEVELS, level.ToString(CultureInfo.InvariantCulture)));
		}

		public void UnlockChapter(int level, int chapter)
		{
			AddValue(PARAM_CHAPTERS, ChapterKey(level, chapter));
		}

		public void UnlockLevel(int level)
		{
			AddValue(PARAM_LEVELS, level.ToString(CultureInfo.InvariantCulture));
		}

		public int GetPoints(int level)
		{
			string[] points = GetValues(PARAM_POINTS);
			return level < points.Length ? ParseInt(points[level]) : 0;
		}

		public void SetPoints(int level, int points)
		{
			string[] values = GetValues(PARAM_POINTS);
			if (values.Length <= level)
			{
				int oldLength = values.Length;
				Array.Resize(ref values, level + 1);
				for (int i = oldLength; i < values.Length; i++)
				{
					values[i] = "0";
				}
			}
			values[level] = points.ToString(CultureInfo.InvariantCulture);
			GetParam(PARAM_POINTS).values = values;
		}

		public void UnlockCharacter(string character)
		{
			AddValue(PARAM_CHARACTERS, character);
		}

		public bool WasCharacterUnlocked(string character)
		{
			return HasValue(PARAM_CHARACTERS, character);
		}

		/// <summary>
		/// Records the movie as played, which opens it in the gallery.
		/// </summary>
		public void CanPlayMovie(string movie)
		{
			AddValue(PARAM_MOVIES, movie);
		}

		public bool WasMoviePlayed(string movie)
		{
			return HasValue(PARAM_MOVIES, movie);
		}

		#endregion

		#region Purchase

		/// <summary>
		/// Levels listed in purchasedLevels are playable without the purchase; every level is
		/// once it was bought.
		/// </summary>
		public bool IsPurchased(int level, int chapter)
		{
			return GetParam(PARAM_PURCHASED).GetBool || HasValue(PARAM_PURCHASED_LEVELS, level.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Records the purchase of the full game and saves it at once.
		/// </summary>
		public void Unlock()
		{
			GetParam(PARAM_PURCHASED).value = bool.TrueString.ToLowerInvariant();
			Save();
		}

		#endregion

		#region Parameters

		private ParameterValueSL GetParam(string paramName)
		{
			ParameterValueSL param = profileComponent.GetParamWithName(paramName);
			if ((object)param == null)
			{
				param = ParameterValueSL.CreateParameter(paramName, (string)null);
				List<ParameterValueSL> parameters = profileComponent.parameters != null ? new List<ParameterValueSL>(profileComponent.parameters) : new List<ParameterValueSL>();
				parameters.Add(param);
				profileComponent.parameters = parameters.ToArray();
			}
			return param;
		}

		private string[] GetValues(string paramName)
		{
			return GetParam(paramName).GetStringArray;
		}

		private bool HasValue(string paramName, string value)
		{
			return Array.IndexOf(GetValues(paramName), value) >= 0;
		}

		private void AddValue(string paramName, string value)
		{
			if (HasValue(paramName, value))
			{
				return;
			}
			List<string> values = new List<string>(GetValues(paramName));
			values.Add(value);
			GetParam(paramName).values = values.ToArray();
		}

		private static string ChapterKey(int level, int chapter)
		{
			return level.ToString(CultureInfo.InvariantCulture) + ":" + chapter.ToString(CultureInfo.InvariantCulture);
		}

		private static int ParseInt(string value)
		{
			int result;
			int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
			return result;
		}

		#endregion
	}
}
