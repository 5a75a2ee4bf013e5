/*
 * Paints holes into per-object mask render textures, so materials with a "_Mask" property can show
 * damage. The public MakeAt sets up its caches on first use, records each hole, and draws it into
 * every object on the "Effects" layer. The per-object MakeAt clones that object's material the
 * first time, gives it its own render texture, and draws the object's mesh through the mask
 * material. Each frame Update checks that these textures still exist; if one was lost, Restore
 * replays every recorded hole. Clear releases the textures and forgets the holes and objects, so
 * the next MakeAt starts over.
 */
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.DRAROLOR.Utils.Core;
using System.Collections.Generic;
using UnityEngine;

namespace com.lordazo.shaqfu.Managers
{
    public class DestructionManager : BaseManager
    {
        /// <summary>
        /// Set in Awake, so the most recently awakened manager is the one returned.
        /// </summary>
        public static DestructionManager Instance { get; private set; }

        /// <summary>
        /// Used as the width and height in pixels of each mask render texture and as the GL
        /// viewport size.
        /// </summary>
        public int TextureSize = 2048; // Maskのテクスチャサイズ
        public float DecalSize = 0.01f;

        public Material mask; // マスク用マテリアル
        private List<Material> materialList; // 破壊対象のマテリアルリスト
        /// <summary>
        /// Caches mask textures by resource name, so each one is loaded once and Restore can reuse
        /// it.
        /// </summary>
        private Dictionary<string, Texture> maskDict;
        private GameObject[] effectsGameObjects;
        private class Hole
        {
            public Vector3 position;
            public float angle;
            public Vector2 size;
            public string textureName;
        };
        /// <summary>
        /// Holds every hole drawn since the last Clear, in order, so the masks can be redrawn after
        /// their textures are lost.
        /// </summary>
        private List<Hole> holes;

        // 初期化
        public override void Awake()
        {
            Instance = this;
            base.Awake();
            // Working on a copy means changing mainTexture for each hole does not alter the shared
            // material asset.
            mask = Instantiate(mask); // Maskマテリアルを複製
        }

        // 更新
        public override void Update()
        {
            if (materialList != null)
            {
                foreach (var material in materialList)
                {
                    var result = material.GetTexture("_Mask") as RenderTexture;
                    if (!result.IsCreated())
                    {
                        // GLクリアされた場合などは、再描画を行う
                        Restore();
                        // Restore redraws every hole on every object, so one lost texture is
                        // enough and the remaining materials need no check.
                        break;
                    }
                }
            }
        }

        public void Restore()
        {
            // 再描画
            if (holes == null)
            {
                return;
            }
            // Only the first replayed hole clears each target; later holes are drawn on top of it.
            bool clear = true;
            foreach (var hole in holes)
            {
                // The mask texture is set again for each hole because holes can use different
                // textures.
                mask.mainTexture = maskDict[hole.textureName];
                foreach (var gameObject in effectsGameObjects)
                {
                    MakeAt(gameObject, hole.position, hole.angle, hole.size, clear);
                }
                clear = false;
            }
        }

        public void MakeAt(Vector3 position, bool rotate, float size, float ratio, string textureName, float rotateOffset)
        {
            if (materialList == null)
            {
                materialList = new List<Material>();
            }
            if (maskDict == null)
            {
                maskDict = new Dictionary<string, Texture>();
            }
            if (holes == null)
            {
                holes = new List<Hole>();
            }
            if (effectsGameObjects == null)
            {
                effectsGameObjects = FindGameObjectsWithLayer(LayerMask.NameToLayer("Effects"));
            }

            // For example, rotate false with rotateOffset 90 gives an angle of 90; rotate true
            // adds a random angle from 0 to 360.
            float angle = (rotate ? Random.value * 360.0f : 0.0f) + rotateOffset;
            // Taking the square root keeps the stamp area at size squared: with size 2 and ratio
            // 4, ratio becomes 2 and the size is (4, 1).
            ratio = Mathf.Sqrt(ratio);

            if (!maskDict.ContainsKey(textureName))
            {
                maskDict.Add(textureName, ResourceManager.LoadUnityResource("Textures/" + textureName) as Texture);
            }
            mask.mainTexture = maskDict[textureName];
            holes.Add(
                new Hole
                {
                    position = position,
                    angle = angle,
                    size = new Vector2(size * ratio, size / ratio),
                    textureName = textureName
                }
            );
            foreach (var gameObject in effectsGameObjects)
            {
                // Passes false here; an object seen for the first time is still cleared inside the
                // per-object overload.
                MakeAt(gameObject, position, angle, new Vector2(size * ratio, size / ratio), false);
            }
        }

        // 指定位置に描画
        // Vector3 position : 描画位置
        // float angle      : 回転角度
        // Vector2 size     : 描画サイズ
        public void MakeAt(GameObject gameObject, Vector3 position, float angle, Vector2 size, bool clear = false)
        {
            MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
            if (null == meshRenderer)
            {
                return;
            }

            Material material = meshRenderer.sharedMaterial; // 対象マテリアルを取得

            // After the first visit, sharedMaterial is the clone already in materialList, so this
            // setup runs once per object until Clear.
            if (!materialList.Contains(material))
            {
                // 見つからなかったとき

                if (null == material)
                {
                    return;
                }

                // "_Mask"プロパティがないとき
                if (!material.HasProperty("_Mask"))
                {
                    return;
                }

                // Each object gets its own copy, so its holes do not show on other objects that
                // share the material.
                material = Instantiate(material); // マテリアルを複製
                materialList.Add(material);
                meshRenderer.sharedMaterial = material; // 複製したマテリアルを参照させる

                // マスク用レンダーテクスチャを作る
                // 複製したマテリアルに作ったレンダーテクスチャを渡す
                RenderTexture maskRenderTexture = new RenderTexture(TextureSize, TextureSize, 0, RenderTextureFormat.ARGB32);
                maskRenderTexture.name = "Mask";
                material.SetTexture("_Mask", maskRenderTexture);

                // The new texture is cleared to black before its first stamp is drawn.
                clear = true;
            }

            var maskRenderTexture2 = material.GetTexture("_Mask");
            var maskRenderTexture3 = maskRenderTexture2 as RenderTexture;

            // GL.Clear and DrawMeshNow draw into the active render texture, which is set back to
            // null at the end.
            RenderTexture.active = maskRenderTexture3;

            // クリア
            if (clear)
            {
                GL.Clear(true, true, Color.black);
            }

            GL.PushMatrix();
            GL.Viewport(new Rect(0, 0, TextureSize, TextureSize));

            // ピクセルシェーダーを切り替え
            mask.SetPass(0);

            var mat1 = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, angle, 0f), new Vector3(1.0f / size.x, 1, 1.0f / size.y));
            var mat2 = gameObject.transform.localToWorldMatrix;
            var mat3 = Matrix4x4.TRS(-position, Quaternion.identity, Vector3.one);
            // Read right to left, the mesh goes to world space (mat2), is shifted so the hole
            // position is the origin (mat3), then is rotated about Y and scaled by 1/size on X and
            // Z (mat1).
            Matrix4x4 matrix = mat1 * mat3 * mat2;

            // 描き込み
            Graphics.DrawMeshNow(gameObject.GetComponent<MeshFilter>().sharedMesh, matrix);

            GL.PopMatrix();

            RenderTexture.active = null;
        }

        private GameObject[] FindGameObjectsWithLayer(int layer)
        {
            // Runs once and is cached until Clear, so objects added to the layer later are not
            // stamped until then.
            GameObject[] goArray = FindObjectsOfType<GameObject>();
            List<GameObject> goList = new List<GameObject>();
            for (int i = 0; i < goArray.Length; i++)
            {
                if (layer == goArray[i].layer)
                {
                    goList.Add(goArray[i]);
                }
            }
            return goList.ToArray();
        }

        public void Clear()
        {
            // Remove mask.
            if (materialList != null)
            {
                foreach (var material in materialList)
                {
                    // After this the renderers still use the clones, so the next MakeAt clones
                    // them again and creates fresh textures.
                    Destroy(material.GetTexture("_Mask"));
                    material.SetTexture("_Mask", null);
                }
                materialList = null;
            }
            // With holes and materialList null, Update stops checking and Restore has nothing to
            // replay.
            holes = null;
            effectsGameObjects = null;
        }
    }
}
