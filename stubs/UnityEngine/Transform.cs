// Stand-in for the Unity engine: transforms and rect transforms, plain (rect layout is sizes and
// positions only).
using System.Collections.Generic;

namespace UnityEngine {

	public enum Space { World, Self }

	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentValue;
		public Vector3 localPosition;
		Quaternion localRot = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Quaternion localRotation { get => localRot; set => localRot = value.Safe(); }
		public Transform parent { get => parentValue; set => SetParent(value); }
		public Transform root => parentValue is null ? this : parentValue.root;

		public Vector3 position {
			get => parentValue is null ? localPosition : parentValue.TransformPoint(localPosition);
			set => localPosition = parentValue is null ? value : parentValue.InverseTransformPoint(value);
		}

		public Quaternion rotation {
			get => parentValue is null ? localRot : parentValue.rotation * localRot;
			set => localRotation = parentValue is null ? value : Quaternion.Inverse(parentValue.rotation) * value.Safe();
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => parentValue is null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale);
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
		}

		/// <summary>
		/// Unlike Unity, which with worldPositionStays also changes localScale so world scale stays
		/// the same, this stub keeps only position and rotation; localScale is left as is, so
		/// lossyScale changes with the new parent.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays = true) {
			Vector3 pos = position;
			Quaternion rot = rotation;
			parentValue?.children.Remove(this);
			parentValue = p;
			p?.children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
			}
		}

		public void Translate(Vector3 v, Space relativeTo = Space.Self) => position += relativeTo == Space.World ? v : rotation * v;

		public void Rotate(Vector3 euler, Space relativeTo = Space.Self) {
			if (relativeTo == Space.Self) localRotation = localRot * Quaternion.Euler(euler);
			else rotation = Quaternion.Euler(euler) * rotation;
		}

		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

		/// <summary>A child by name, or a path of names split by '/'.</summary>
		public Transform Find(string path) {
			Transform t = this;
			foreach (string n in path.Split('/')) {
				t = t.children.Find(c => c.name == n);
				if (t is null) return null;
			}
			return t;
		}

		internal void CopyPose(Transform from) {
			localPosition = from.localPosition;
			localRot = from.localRot;
			localScale = from.localScale;
			if (this is RectTransform r && from is RectTransform f) r.sizeDelta = f.sizeDelta;
		}

		internal void Take(Transform old) {
			CopyPose(old);
			parentValue = old.parentValue;
			if (parentValue is not null) parentValue.children[parentValue.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (Transform c in children) c.parentValue = this;
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
	}
}
