/*
 * Two ways a material is randomised: by offset or by color.
 */
using UnityEngine;

using com.lordazo.DRAROLOR;

namespace com.lordazo.shaqfu.CES.Components
{
	public enum RANDOM_MATERIAL_TYPE
	{
		OFFSET,
		COLOR
	}
}
