// Stand-in for the Unity engine: the objects and components that Pro4's scripts and its start call, and no more.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject clone = new GameObject(source.name + "(Clone)");
            clone.SetActive(source.activeSelf);
            foreach (Component component in source.components)
            {
                clone.Add(component.Clone());
            }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            if (original is GameObject)
            {
                return clone as T;
            }
            return clone.components.Find(c => c.GetType() == original.GetType()) as T;
        }
    }

    public class GameObject : Object
    {
        public bool activeSelf { get; private set; } = true;
        /// <summary>
        /// With no parents in this stub, activeInHierarchy is just activeSelf; in Unity it is also
        /// false when a parent is inactive.
        /// </summary>
        public bool activeInHierarchy => activeSelf;
        public Transform transform = new Transform();
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            PlayerLoop.scene.Add(this);
        }

        public static GameObject Find(string name)
        {
            return PlayerLoop.scene.Find(o => o.activeSelf && o.name == name);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            foreach (FieldInfo field in typeof(T).GetFields())
            {
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(component) == null)
                {
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
            return Add(component);
        }

        internal T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone()
        {
            Component copy = (Component)MemberwiseClone();
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                object value = field.GetValue(this);
                if (value is IList list)
                {
                    field.SetValue(copy, Activator.CreateInstance(field.FieldType, list));
                }
                if (value is Material material)
                {
                    field.SetValue(copy, new Material { color = material.color });
                }
            }
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.InvokeRepeating(this, methodName, time, repeatRate);
        }
    }

    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        /// <summary>
        /// Here localRotation is read-only and equals rotation, unlike Unity, where it can be set
        /// and is relative to the parent.
        /// </summary>
        public Quaternion localRotation => rotation;

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Material : Object
    {
        public Color color;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            // Prints the clip's name instead of playing it, unlike Unity, which plays the sound.
            Console.WriteLine("sound: " + clip.name);
        }
    }
}
