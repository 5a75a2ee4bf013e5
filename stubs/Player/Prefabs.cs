// The Player's part: the level prefabs that the editor made (their art is not written), with only the components and
// child objects the code reads from them, in plain shapes.
using UnityEngine;

namespace Player
{
    public static class Prefabs
    {
        public static void Register()
        {
            LayerCollisions();
            Actor("Prefabs/Shaq", Controllers.Shaq());
            Actor("Prefabs/Thug", Controllers.Thug());

            // An attack's reach in front of the fighter; the hitboxes (trigger capsules on their layers); the player's
            // collector around him (its layer comes with its mask); a loot pickup that falls and flies.
            Box(Resources.CreatePrefab("Prefabs/AttackBox"), new Vector3(0f, 1f, 0.8f), new Vector3(1f, 1f, 1.4f));
            // The hook's reach: its chain, thrown out, spans the length of the box.
            Box(Resources.CreatePrefab("Prefabs/HookBox"), new Vector3(0f, 1f, 2.5f), new Vector3(1f, 1f, 4.4f));
            Hitbox("Prefabs/PlayerHitbox", "PlayerHitBox");
            Hitbox("Prefabs/EnemyHitbox", "EnemyHitBox");
            Box(Resources.CreatePrefab("Prefabs/Collector"), new Vector3(0f, 1f, 0f), new Vector3(4f, 2f, 2f));
            var pickup = Resources.CreatePrefab("Prefabs/HealthPickup");
            pickup.layer = LayerMask.NameToLayer("Loot");
            pickup.AddComponent<Rigidbody>();
            pickup.AddComponent<SphereCollider>().radius = 0.3f;

            // A checkpoint: the trigger the player walks into, on the layer of the zones (see below).
            var checkPoint = Resources.CreatePrefab("Prefabs/CheckPoint");
            checkPoint.layer = LayerMask.NameToLayer("Ignore Raycast");
            checkPoint.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
            var trigger = checkPoint.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.center = new Vector3(0f, 1f, 0f);
            trigger.size = new Vector3(1f, 2f, 6f);

            // A fight zone: the trigger the player enters (the zone sizes it from its data), on the layer that the
            // fighters' move casts pass through.
            var zone = Resources.CreatePrefab("Prefabs/Zone");
            zone.layer = LayerMask.NameToLayer("Ignore Raycast");
            zone.AddComponent<BoxCollider>().isTrigger = true;
            int zones = zone.layer, player = LayerMask.NameToLayer("Player");
            for (int other = 0; other < 32; other++)
            {
                // Only the player enters a zone: the fighters placed in it wait for him there.
                Physics.IgnoreLayerCollision(zones, other, other != player);
            }

            // The camera paths: height and depth of the camera over the player's x.
            CameraPath("Prefabs/Cameras/PrologueCamera");
            CameraPath("Prefabs/Cameras/Level1Camera");
            CameraPath("Prefabs/Cameras/Level2Camera");
            Level1();
            Level2();
            Level1SetPieces();
        }

        /// <summary>
        /// Level 2's fighters and machines: the gunner and the boss, the muzzle their shots leave from, the bullet (a
        /// small trigger), the teleport (a pad on the floor: a low trigger on the layer that meets the player's hitbox, under
        /// the fighters' move casts, which are cast at body height and would stop at a taller one).
        /// </summary>
        static void Level2()
        {
            Actor("Prefabs/Gunner", Controllers.Gunner());
            Actor("Prefabs/Boss", Controllers.Boss());
            Resources.CreatePrefab("Prefabs/Muzzle");
            Box(Resources.CreatePrefab("Prefabs/Bullet"), Vector3.zero, new Vector3(0.5f, 0.5f, 1.5f));
            var teleport = Resources.CreatePrefab("Prefabs/Teleport");
            teleport.layer = LayerMask.NameToLayer("AttackEnemyLayer");
            Box(teleport, new Vector3(0f, 0.25f, 0f), new Vector3(1f, 0.5f, 6f));
            Level2Machines();
            Level2Bike();
        }

        /// <summary>
        /// The bike: its ride is root motion (the animator's Apply Root Motion on, no body), its reach its length along its
        /// own x at rider height.
        /// </summary>
        static void Level2Bike()
        {
            var bike = Resources.CreatePrefab("Prefabs/Bike");
            var animator = bike.AddComponent<Animator>();
            animator.runtimeAnimatorController = Controllers.Bike();
            animator.applyRootMotion = true;
            Box(bike, new Vector3(0f, 0.75f, 0f), new Vector3(2f, 1.5f, 1f));
        }

        /// <summary>The laser turret (its beam a line renderer with a blank material) and the point its beam ends at.</summary>
        static void Level2Machines()
        {
            Resources.CreatePrefab("Prefabs/LaserTurret").AddComponent<LineRenderer>().sharedMaterial = new Material(Shader.Find("Sprites/Default"));
            Resources.CreatePrefab("Prefabs/LaserEnd");
        }

        /// <summary>
        /// The project's layer collision matrix: attacks meet only the other side's hitboxes, the camera's side walls
        /// ("Level") stop only the player, and loot passes through the fighters.
        /// </summary>
        static void LayerCollisions()
        {
            int attackPlayer = LayerMask.NameToLayer("AttackPlayerLayer"), attackEnemy = LayerMask.NameToLayer("AttackEnemyLayer");
            int playerHitbox = LayerMask.NameToLayer("PlayerHitBox"), enemyHitbox = LayerMask.NameToLayer("EnemyHitBox");
            foreach (int layer in new[] { attackPlayer, attackEnemy, playerHitbox, enemyHitbox })
            {
                for (int other = 0; other < 32; other++)
                {
                    Physics.IgnoreLayerCollision(layer, other);
                }
            }
            Physics.IgnoreLayerCollision(attackPlayer, enemyHitbox, false);
            Physics.IgnoreLayerCollision(attackEnemy, playerHitbox, false);
            int level = LayerMask.NameToLayer("Level"), loot = LayerMask.NameToLayer("Loot");
            foreach (string fighters in new[] { "Enemies", "EnemiesInactive" })
            {
                Physics.IgnoreLayerCollision(level, LayerMask.NameToLayer(fighters));
            }
            foreach (string fighters in new[] { "Player", "PlayerInactive", "Enemies", "EnemiesInactive" })
            {
                Physics.IgnoreLayerCollision(loot, LayerMask.NameToLayer(fighters));
            }
        }

        static void Box(GameObject go, Vector3 center, Vector3 size)
        {
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = center;
            box.size = size;
        }

        static void Hitbox(string path, string layer)
        {
            var hitbox = Resources.CreatePrefab(path);
            hitbox.layer = LayerMask.NameToLayer(layer);
            var capsule = hitbox.AddComponent<CapsuleCollider>();
            capsule.isTrigger = true;
            capsule.center = new Vector3(0f, 1f, 0f);
            capsule.radius = 0.5f;
            capsule.height = 2f;
        }

        /// <summary>A fighter: animator, body, a capsule standing on its pivot and a socket at its chest.</summary>
        static void Actor(string path, RuntimeAnimatorController controller)
        {
            var actor = Resources.CreatePrefab(path);
            actor.AddComponent<Animator>().runtimeAnimatorController = controller;
            actor.AddComponent<Rigidbody>();
            var capsule = actor.AddComponent<CapsuleCollider>();
            capsule.center = new Vector3(0f, 1f, 0f);
            capsule.radius = 0.4f;
            capsule.height = 2f;
            var socket = new GameObject("Socket");
            socket.transform.SetParent(actor.transform, false);
            socket.transform.localPosition = new Vector3(0f, 1f, 0f);
        }

        static void CameraPath(string path)
        {
            var camera = Resources.CreatePrefab(path).AddComponent<TestCamera>();
            camera.PositionY = new AnimationCurve(new Keyframe(0f, 3f));
            camera.PositionZ = new AnimationCurve(new Keyframe(0f, -10f));
        }

        /// <summary>
        /// Level 1's props: a crate that breaks under strikes, the spike a hazard zone drops (its reach on the floor) and
        /// the spike's warning sign (an animator the zone drives).
        /// </summary>
        static void Level1()
        {
            Actor("Prefabs/Crate", Controllers.Crate());
            Box(Resources.CreatePrefab("Prefabs/Spike"), new Vector3(0f, 0.5f, 0f), new Vector3(1f, 1f, 1f));
            Resources.CreatePrefab("Prefabs/SpikeSignal").AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
        }

        /// <summary>Level 1's set pieces: the brawler that can be grabbed, with the points where its holder stands (in front of it, from either side).</summary>
        static void Level1SetPieces()
        {
            Actor("Prefabs/Brawler", Controllers.Thug());
            var brawler = Resources.Load<GameObject>("Prefabs/Brawler").transform;
            foreach (var side in new[] { "Right", "Left" })
            {
                var point = new GameObject(side);
                point.transform.SetParent(brawler, false);
                point.transform.localPosition = new Vector3(0f, 0f, 0.9f);
            }
        }
    }
}
