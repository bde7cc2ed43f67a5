// Stand-in for UnityEngine.Renderer: draws its GameObject with its materials. Nothing is drawn here;
// the renderer keeps what a draw would use.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] sharedMaterials = new Material[0];
        private bool ownMaterials;
        public bool enabled = true;
        public bool receiveShadows = true;
        public Rendering.ShadowCastingMode shadowCastingMode;

        public Material sharedMaterial
        {
            get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
            set => sharedMaterials = new[] { value };
        }

        public Material material
        {
            set => sharedMaterial = value;
        }

        /// <summary>
        /// The first read gives this renderer copies of its shared materials and keeps them, so
        /// changes to them touch no other renderer.
        /// </summary>
        public Material[] materials
        {
            get
            {
                if (!ownMaterials)
                {
                    sharedMaterials = sharedMaterials.Select(shared => shared == null ? null : new Material(shared)).ToArray();
                    ownMaterials = true;
                }

                return (Material[])sharedMaterials.Clone();
            }
        }

        /// <summary>A clone shares the materials until it asks for its own, as in Unity.</summary>
        protected internal override Component Copy()
        {
            var copy = (Renderer)base.Copy();
            copy.ownMaterials = false;
            return copy;
        }
    }
}
