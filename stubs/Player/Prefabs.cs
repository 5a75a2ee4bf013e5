// The Player's part: the level prefabs that the editor made (their art is not written), with only the components and
// child objects the code reads from them, in plain shapes.
using UnityEngine;

namespace Player
{
    public static class Prefabs
    {
        public static void Register()
        {
            Actor("Prefabs/Shaq");
            Actor("Prefabs/Thug");

            var checkPoint = Resources.CreatePrefab("Prefabs/CheckPoint");
            checkPoint.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
            var trigger = checkPoint.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.center = new Vector3(0f, 1f, 0f);
            trigger.size = new Vector3(1f, 2f, 6f);

            // A fight zone: the trigger the player enters (the zone sizes it from its data).
            Resources.CreatePrefab("Prefabs/Zone").AddComponent<BoxCollider>().isTrigger = true;

            // The camera paths: height and depth of the camera over the player's x.
            CameraPath("Prefabs/Cameras/PrologueCamera");
            CameraPath("Prefabs/Cameras/Level1Camera");
            CameraPath("Prefabs/Cameras/Level2Camera");
        }

        /// <summary>A fighter: animator, body and a capsule standing on its pivot.</summary>
        static void Actor(string path)
        {
            var actor = Resources.CreatePrefab(path);
            actor.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
            actor.AddComponent<Rigidbody>();
            var capsule = actor.AddComponent<CapsuleCollider>();
            capsule.center = new Vector3(0f, 1f, 0f);
            capsule.radius = 0.4f;
            capsule.height = 2f;
        }

        static void CameraPath(string path)
        {
            var camera = Resources.CreatePrefab(path).AddComponent<TestCamera>();
            camera.PositionY = new AnimationCurve(new Keyframe(0f, 3f));
            camera.PositionZ = new AnimationCurve(new Keyframe(0f, -10f));
        }
    }
}
