// Stand-in for Unity's Transform and RectTransform. Positions and rotations are kept in world space;
// moving or turning a transform carries its children along. As the game is 2D, rotations turn about z.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 worldPosition;
        internal Quaternion worldRotation = Quaternion.identity;

        /// <summary>
        /// Scale is stored but never applied here, unlike Unity, where children inherit their
        /// parent's scale.
        /// </summary>
        public Vector3 localScale { get; set; } = Vector3.one;
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                Engine.Refresh(gameObject);
            }
        }

        public Vector3 position
        {
            get { return worldPosition; }
            set { Move(value - worldPosition); }
        }

        public Quaternion rotation
        {
            get { return worldRotation; }
            set
            {
                float turn = value.eulerAngles.z - worldRotation.eulerAngles.z;
                foreach (Transform child in children) child.Turn(worldPosition, turn);
                worldRotation = value;
            }
        }

        public Vector3 eulerAngles
        {
            get { return worldRotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        // Moves along the object's own axes.
        public void Translate(Vector3 translation) { Move(worldRotation * translation); }

        public void Rotate(Vector3 eulers) { rotation = worldRotation * Quaternion.Euler(eulers); }

        // A positive angle about Vector3.forward turns counter-clockwise.
        public void RotateAround(Vector3 point, Vector3 axis, float angle) { Turn(point, axis.z < 0 ? -angle : angle); }

        private void Move(Vector3 delta)
        {
            worldPosition += delta;
            foreach (Transform child in children) child.Move(delta);
        }

        private void Turn(Vector3 pivot, float angle)
        {
            Quaternion turn = Quaternion.Euler(0, 0, angle);
            worldPosition = pivot + turn * (worldPosition - pivot);
            worldRotation = worldRotation * turn;
            foreach (Transform child in children) child.Turn(pivot, angle);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }
}
