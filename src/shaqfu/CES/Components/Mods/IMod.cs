/*
 * Contract for a data-driven modifier: a named, typed effect with time, chance, a start timer and
 * a StartAfter name. Its settings live in string-keyed dictionaries of strings, bools, floats,
 * string lists and nested float maps, and further maps carry mecanim ints, camera ints and resist
 * values. GetConfigValue, GetConfigFloatValue and GetConfigRotateTarget each return one configured
 * value, and IsDelayed reports whether the mod is delayed.
 */
using System.Collections.Generic;
using System.Xml.Serialization;


using UnityEngine;

using com.lordazo.DRAROLOR.Utils;
using com.lordazo.DRAROLOR.RMS;

using com.lordazo.shaqfu.Core;

namespace com.lordazo.shaqfu.CES.Components.Mods
{	
	public interface IMod
	{
		string Name
		{
			get;
		}

		string ModType
		{
			get;
		}

		float Time
		{
			get;
		}

		Dictionary< string, string > StringValues
        {
			get; set;
		}

		Dictionary< string, bool > BoolValues
        {
			get; set;
		}

		Dictionary< string, float > FloatValues
        {
			get; set;
		}

		Dictionary< string, List< string > > StringListValues
        {
			get; set;
		}

		Dictionary< string, Dictionary< string, float > > FloatDictionary
        {
			get; set;
		}

		float Chance
        {
			get;
		}

		/// <summary>
		/// StartTimer and StartAfter have setters, unlike Time and Chance, so they can be changed
		/// after the mod exists.
		/// </summary>
		float StartTimer
        {
			get; set;
		}

		string StartAfter
        {
			get; set;
		}

        string GetConfigValue();
        float GetConfigFloatValue();

        string GetConfigRotateTarget();

		Dictionary< string, int > MecanimInt
        {
			get; set;
		}

		Dictionary< string, float > AddResists
        {
			get; set;
		}
		
		Dictionary< string, float > ChangeCheckResists
        {
			get; set;
		}
		
		Dictionary< string, int > CameraInt
		{
			get; set;
		}

		bool IsDelayed();
	}
}
