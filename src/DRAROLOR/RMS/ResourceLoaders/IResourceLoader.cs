/*
 * Contract for loading and saving a ResourceObject. The object is passed by reference, so an
 * implementation may replace the caller's instance, and events are raised on load and on save.
 */
using System;

namespace com.lordazo.DRAROLOR.RMS.ResourceLoaders
{
	public interface IResourceLoader
	{
		ResourceObject CurrentResourceObject{ get; set;}

		void Load( ref ResourceObject resourceObject );
		void Save( ref ResourceObject resourceObject );

		event EventHandler ResourceLoaded;
		event EventHandler ResourceSaved;
	}
}
