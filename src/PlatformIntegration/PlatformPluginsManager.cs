/*
 * Gives the rest of the game one static access point to platform services. The first manager to
 * run Awake becomes the shared instance. Any later one only logs a message and stays alive but
 * unregistered. Concrete subclasses fill the protected manager fields. They then call
 * EndInitialization, which raises the global plugins-initialized event. The static accessors
 * return null until an instance is registered.
 */
using UnityEngine;
using Events;

namespace PlatformIntegration
{
    public abstract class PlatformPluginsManager : MonoBehaviour
    {
        public static PlatformPluginsManager instance;

        private IPlatformGame _platformGame;

        protected IPlatformUserManager userManager;
        protected IPlatformStorageManager storageManager;
        protected IPlatformControllerManager controllerManager;
        protected IPlatformVideoPlayer videoPlayer;
        protected IPlatformStatsManager statsManager;


        public static IPlatformUserManager UserManager
        {
            // This uses Unity's object-to-bool test, which is false both for null and for a
            // destroyed instance, so every accessor returns null in either case.
            get { return instance ? instance.userManager : null; }
        }

        public static IPlatformStorageManager StorageManager
        {
            get { return instance ? instance.storageManager : null; }
        }

        public static IPlatformControllerManager ControllerManager
        {
            get { return instance ? instance.controllerManager : null; }
        }

        public static IPlatformVideoPlayer VideoPlayer
        {
            get { return instance ? instance.videoPlayer : null; }
        }

        public static IPlatformStatsManager StatsManager
        {
            get { return instance ? instance.statsManager : null; }
        }

        public IPlatformGame PlatformGame
        {
            // Both accessors go through the registered instance rather than this object, so a
            // duplicate manager reads and writes the singleton's value.
            get { return instance ? instance._platformGame : null; }
            set
            {
                instance._platformGame = value;
            }
        }

        //------------------------------------------------------------
        protected virtual void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Utils.LogCat("Instance of " + GetType() + " is already exists");
            }
        }

        public static string GetPlatformName()
        {

                // This is the RuntimePlatform enum name, for example "Android" or "WindowsPlayer".
                return Application.platform.ToString();
        }


        protected virtual void EndInitialization()
        {
            Utils.LogCat("BasePlatformPluginsManager : EndInitialization", Log.Category.Console, Log.Level.Minor);
            // Listeners for this event should assume the manager fields are populated only once it
            // fires.
            this.DispatchGlobalEvent(gEvents.OnPlatformPluginsInitilized);
        }

        public virtual PlatformIntegration.Locale GetPlatformSystemLocale()
        {
            // This is the default for platforms whose subclass does not override it.
            return Locale.EN;
        }
    }
}
