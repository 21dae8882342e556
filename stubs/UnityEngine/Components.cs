// Stand-in for the Unity engine: the transform hierarchy, renderers, text, audio, an orthographic
// camera and box colliders for raycasts. Nothing is drawn or played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		readonly List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.TransformPoint(localPosition);
			set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 localEulerAngles
		{
			get => localRotation.eulerAngles;
			set => localRotation = Quaternion.Euler(value);
		}

		internal Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parent == null ? p : parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if (parent != null) point = parent.InverseTransformPoint(point);
			Vector3 p = Quaternion.Inverse(localRotation) * (point - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public void SetParent(Transform new_parent, bool worldPositionStays = true)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			parent?.children.Remove(this);
			parent = new_parent;
			new_parent?.children.Add(this);
			// Only position and rotation are kept here, while Unity's SetParent also adjusts
			// localScale to keep the world scale.
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
		}

		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}

	public class Texture : Object { }

	/// <summary>A blank texture: the placeholder for the game's art.</summary>
	public class Texture2D : Texture
	{
		/// <summary>
		/// Width and height are ignored in this stub, whereas Unity's Texture2D keeps them as its
		/// size.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; name = source.name; }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		bool own_material;

		/// <summary>Gives this renderer its own copy of the material on first use.</summary>
		public Material material
		{
			get
			{
				if (!own_material) sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
				own_material = true;
				return sharedMaterial;
			}
		}

		/// <summary>Text is 0.1 a character wide at scale 1, so the bounds grow with the longest line.</summary>
		public Bounds bounds
		{
			// This stub sizes bounds only from the TextMesh text, with zero height and depth and
			// zero size when there is no text, unlike Unity, which uses the rendered geometry.
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				int chars = text == null ? 0 : text.text.Split('\n').Max(line => line.Length);
				return new Bounds(transform.position, new Vector3(chars * 0.1f * transform.lossyScale.x, 0, 0));
			}
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
	}

	/// <summary>An orthographic camera looking along its forward axis.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>The first active camera tagged MainCamera.</summary>
		public static Camera main => Host.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
			.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		public Ray ViewportPointToRay(Vector3 point)
		{
			float half_width = orthographicSize * Screen.width / Screen.height;
			Quaternion q = transform.rotation;
			Vector3 offset = new Vector3((point.x * 2 - 1) * half_width, (point.y * 2 - 1) * orthographicSize, 0);
			return new Ray(transform.position + q * offset, q * Vector3.forward);
		}

		public Ray ScreenPointToRay(Vector3 point) => ViewportPointToRay(new Vector3(point.x / Screen.width, point.y / Screen.height));
	}

	public class Collider : Component
	{
		internal virtual bool Hit(Ray ray, float max_distance) => false;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>The ray is taken into the box's own space, where it meets the box's slabs.</summary>
		internal override bool Hit(Ray ray, float max_distance)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			// Starting near at 0 counts a ray whose origin lies inside the box as a hit, unlike
			// Unity, whose raycasts miss colliders they start inside.
			float near = 0, far = max_distance;
			for (int i = 0; i < 3; i++)
			{
				float half = size[i] / 2;
				if (Math.Abs(d[i]) < 1e-7f)
				{
					if (Math.Abs(o[i]) > half) return false;
					continue;
				}
				float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far;
		}
	}

	public static class Physics
	{
		/// <summary>True when the ray meets, within the distance, a collider on an active object whose layer is in the mask.</summary>
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Host.objects
			.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
			.SelectMany(o => o.components.OfType<Collider>()).Any(c => c.Hit(ray, maxDistance));
	}
}
