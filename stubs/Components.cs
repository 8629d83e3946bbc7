// Stand-in for Unity's UnityEngine components and assets: they hold the state the game's scripts set
// and show it in ToString. No rendering: nothing is drawn, no animation is played frame by frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    /// <summary>Keeps the state name, its time and the float parameters.</summary>
    public class Animator : Behaviour
    {
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private string stateName = "";
        private float time;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            this.stateName = stateName;
            time = normalizedTime;
        }

        /// <summary>
        /// The seconds value goes into the same field that Play fills with a normalized time, so
        /// the printed time mixes the two units; Unity converts between them using the state's
        /// length.
        /// </summary>
        public void PlayInFixedTime(string stateName, int layer, float fixedTime)
        {
            this.stateName = stateName;
            time = fixedTime;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            floats.TryGetValue(name, out value);
            return value;
        }

        public void Update(float deltaTime)
        {
            time += deltaTime;
        }

        internal override Component CopyTo(GameObject owner)
        {
            Animator copy = (Animator)base.CopyTo(owner);
            copy.floats = new Dictionary<string, float>(floats);
            return copy;
        }

        public override string ToString()
        {
            return "Animator state=" + stateName + " time=" + time + " Blend=" + GetFloat("Blend") + " controller=" + runtimeAnimatorController?.name;
        }
    }

    /// <summary>One material per renderer, made on first use.</summary>
    public class Renderer : Component
    {
        private Material ownMaterial;

        public Material material
        {
            // A renderer without a material gets a new empty Material here; Unity instead returns
            // an instance copied from the renderer's shared material.
            get { return ownMaterial ?? (ownMaterial = new Material()); }
        }

        internal override Component CopyTo(GameObject owner)
        {
            Renderer copy = (Renderer)base.CopyTo(owner);
            copy.ownMaterial = ownMaterial?.Copy();
            return copy;
        }

        public override string ToString()
        {
            return GetType().Name + " " + material;
        }
    }

    public class Material : Object
    {
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Vector2 mainTextureScale { get; set; } = new Vector2(1, 1);
        public Vector2 mainTextureOffset { get; set; }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            Color value;
            colors.TryGetValue(name, out value);
            return value;
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        public Texture GetTexture(string name)
        {
            Texture value;
            textures.TryGetValue(name, out value);
            return value;
        }

        internal Material Copy()
        {
            Material copy = (Material)MemberwiseClone();
            copy.colors = new Dictionary<string, Color>(colors);
            copy.textures = new Dictionary<string, Texture>(textures);
            return copy;
        }

        public override string ToString()
        {
            string tiling = mainTextureScale.Equals(new Vector2(1, 1)) && mainTextureOffset.Equals(default(Vector2))
                ? "" : " tiling=" + mainTextureScale + " offset=" + mainTextureOffset;
            return "material[" + string.Join(" ", colors.Select(each => each.Key + "=" + each.Value)
                .Concat(textures.Select(each => each.Key + "=" + each.Value?.name))) + tiling + "]";
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private Dictionary<int, float> weights = new Dictionary<int, float>();

        public Mesh sharedMesh { get; set; }

        public void SetBlendShapeWeight(int index, float value)
        {
            weights[index] = value;
        }

        public float GetBlendShapeWeight(int index)
        {
            float value;
            weights.TryGetValue(index, out value);
            return value;
        }

        internal override Component CopyTo(GameObject owner)
        {
            SkinnedMeshRenderer copy = (SkinnedMeshRenderer)base.CopyTo(owner);
            copy.weights = new Dictionary<int, float>(weights);
            return copy;
        }

        public override string ToString()
        {
            return base.ToString() + " blendShapes[" + string.Join(" ", Enumerable.Range(0, sharedMesh.blendShapeCount).Select(GetBlendShapeWeight)) + "]";
        }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// Settable in this stub; in Unity blendShapeCount is read-only and comes from the mesh's
        /// blend shapes.
        /// </summary>
        public int blendShapeCount { get; set; }
    }

    public class Texture : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; set; }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first camera in the scene.</summary>
        public static Camera main
        {
            // Takes the first object in the scene list that has any Camera, ignoring tag and
            // enabled state; Unity returns the first enabled camera tagged MainCamera.
            get { return GameObject.scene.Select(each => each.GetComponent<Camera>()).FirstOrDefault(each => each != null); }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; }

        public override string ToString()
        {
            return "Text \"" + text + "\"";
        }
    }
}
