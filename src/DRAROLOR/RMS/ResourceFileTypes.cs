/*
 * Type tags used in resource names. ResourceObject.GetResourceObjectType maps five of them
 * (Resources, Entity, Prefab, Config, ParamObject) to types. Context, Dialogue and AnimationScheme
 * map to null.
 */
namespace com.lordazo.DRAROLOR.RMS
{
    public sealed class ResourceFileTypes
    {
        public const string Resources = "resources";
        public const string Entity = "entity";
        public const string Context = "context";
		public const string Prefab = "prefab";
		public const string Dialogue = "dialogue";
		public const string Config = "config";
		public const string AnimationScheme = "animation";
        public const string ParamObject = "paramobj";
	}
}
