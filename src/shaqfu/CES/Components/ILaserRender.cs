/*
 * Contract for placing a laser between a source position and a target position.
 */
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components
{
	public interface ILaserRender
	{
		void SetPosition(Vector3 source, Vector3 target);
	}
}
