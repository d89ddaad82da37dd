// Stand-in for Unity's Transform: a child's position is its parent's plus its local offset; the
// parents' rotation and scale are left out of positions, and scales multiply up the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform is null ? value : value - parentTransform.position; }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 above = parentTransform is null ? Vector3.one : parentTransform.lossyScale;
                return new Vector3(above.x * localScale.x, above.y * localScale.y, above.z * localScale.z);
            }
        }

        /// <summary>
        /// Setting the parent keeps the world position, as in Unity.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                if (!(parentTransform is null))
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (!(value is null))
                    value.children.Add(this);
                position = world;
            }
        }

        public void Translate(Vector3 translation)
        {
            localPosition += translation;
        }

        public IEnumerator GetEnumerator()
        {
            return children.GetEnumerator();
        }
    }
}
