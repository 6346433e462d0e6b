// Stand-in for Unity's prefab assets and Object.Instantiate. A prefab file is JSON: a hierarchy of named nodes with
// active flag, layer, local transform and rect size, components by type name with their serialized field values,
// persistent UnityEvent calls, and nested prefab instances (see the README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Prefabs
    {
        static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static Type FindType(string name)
        {
            if (_types.TryGetValue(name, out Type t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                try { return a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); }
            }).FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
            if (t == null) throw new InvalidDataException("prefab: no component type " + name);
            return _types[name] = t;
        }

        // ---- loading ----

        internal static GameObject Load(string file, string path)
        {
            JObject root = JObject.Parse(File.ReadAllText(file));
            bool was = Engine.CreatingAsset;
            Engine.CreatingAsset = true;
            try
            {
                List<(JObject node, GameObject go)> built = new List<(JObject, GameObject)>();
                GameObject go = Build(root, null, built);
                foreach (var (node, obj) in built) ApplyComponents(node, obj, go);
                return go;
            }
            catch (Exception e)
            {
                throw new InvalidDataException("prefab " + path + ": " + e.Message, e);
            }
            finally
            {
                Engine.CreatingAsset = was;
            }
        }

        static GameObject Build(JObject node, Transform parent, List<(JObject, GameObject)> built)
        {
            GameObject go;
            if (node["prefab"] != null)
            {
                GameObject nested = Resources.Load<GameObject>((string)node["prefab"]);
                if (nested == null) throw new InvalidDataException("no prefab " + node["prefab"]);
                go = CloneTree(nested, new Dictionary<Object, Object>());
                if (parent != null) Attach(go.transform, parent);
            }
            else
            {
                bool rect = node["size"] != null || parent is RectTransform;
                go = rect ? new GameObject((string)node["name"], typeof(RectTransform)) : new GameObject((string)node["name"]);
                if (parent != null) Attach(go.transform, parent);
            }
            if (node["name"] != null) go.name = (string)node["name"];
            if (node["active"] != null) go._activeSelf = (bool)node["active"];
            if (node["layer"] != null) go.layer = node["layer"].Type == JTokenType.String ? LayerMask.NameToLayer((string)node["layer"]) : (int)node["layer"];
            if (node["tag"] != null) go.tag = (string)node["tag"];
            if (node["pos"] != null) go.transform.localPosition = (Vector3)Convert(node["pos"], typeof(Vector3), null, go);
            if (node["rot"] != null) go.transform.localEulerAngles = (Vector3)Convert(node["rot"], typeof(Vector3), null, go);
            if (node["scale"] != null) go.transform.localScale = (Vector3)Convert(node["scale"], typeof(Vector3), null, go);
            if (node["size"] != null && go.transform is RectTransform rt) rt.sizeDelta = (Vector2)Convert(node["size"], typeof(Vector2), null, go);
            if (node["components"] is JObject comps)
                foreach (JProperty p in comps.Properties())
                {
                    Type type = FindType(p.Name);
                    if (go.GetComponent(type) == null) AddSilently(go, type);
                }
            built.Add((node, go));
            if (node["children"] is JArray children)
                foreach (JObject child in children) Build(child, go.transform, built);
            return go;
        }

        static void Attach(Transform child, Transform parent)
        {
            child._parent = parent;
            parent._children.Add(child);
        }

        static Component AddSilently(GameObject go, Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(req.m_Type0) == null) AddSilently(go, req.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go._components.Add(c);
            return c;
        }

        static void ApplyComponents(JObject node, GameObject go, GameObject root)
        {
            if (!(node["components"] is JObject comps)) return;
            foreach (JProperty p in comps.Properties())
            {
                Component c = go.GetComponent(FindType(p.Name));
                foreach (JProperty field in ((JObject)p.Value).Properties())
                    SetMember(c, field.Name, field.Value, root);
            }
        }

        static void SetMember(Component c, string name, JToken value, GameObject root)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Fields);
                if (f != null)
                {
                    if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType)) AddCalls((UnityEventBase)f.GetValue(c), value, root);
                    else f.SetValue(c, Convert(value, f.FieldType, root, c.gameObject));
                    return;
                }
                PropertyInfo p = t.GetProperty(name, Fields);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(c, Convert(value, p.PropertyType, root, c.gameObject));
                    return;
                }
            }
            throw new InvalidDataException(c.GetType().Name + " has no field " + name);
        }

        static void AddCalls(UnityEventBase e, JToken calls, GameObject root)
        {
            foreach (JObject call in calls)
            {
                string[] parts = ((string)call["method"]).Split('.');
                GameObject target = Node(root, (string)call["target"] ?? "#");
                Component comp = target.GetComponent(FindType(parts[0]));
                JToken arg = call["arg"];
                object argument = arg == null ? null : arg.Type == JTokenType.String && ((string)arg).StartsWith("#") ? Node(root, (string)arg) : ((JValue)arg).Value;
                e.AddPersistentCall(comp, parts[1], argument, arg != null);
            }
        }

        static GameObject Node(GameObject root, string reference)
        {
            string path = reference.Substring(1);
            Transform t = path.Length == 0 ? root.transform : root.transform.Find(path);
            if (t == null) throw new InvalidDataException("no node " + reference);
            return t.gameObject;
        }

        static object Convert(JToken v, Type type, GameObject root, GameObject self)
        {
            if (v.Type == JTokenType.Null) return null;
            if (v.Type == JTokenType.String && typeof(Object).IsAssignableFrom(type))
            {
                string s = (string)v;
                GameObject go = s.StartsWith("@") ? Resources.Load<GameObject>(s.Substring(1)) : Node(root, s);
                if (go == null) throw new InvalidDataException("no prefab " + s);
                if (type == typeof(GameObject) || type == typeof(Object)) return go;
                return go.GetComponent(type) ?? throw new InvalidDataException(s + " has no " + type.Name);
            }
            if (type.IsEnum) return Enum.Parse(type, (string)v, true);
            if (type == typeof(Vector2)) return new Vector2((float)v[0], (float)v[1]);
            if (type == typeof(Vector3)) return new Vector3((float)v[0], (float)v[1], v.Count() > 2 ? (float)v[2] : 0f);
            if (type == typeof(Color)) return new Color((float)v[0], (float)v[1], (float)v[2], v.Count() > 3 ? (float)v[3] : 1f);
            if (type.IsArray)
            {
                Array a = Array.CreateInstance(type.GetElementType(), v.Count());
                int i = 0;
                foreach (JToken item in v) a.SetValue(Convert(item, type.GetElementType(), root, self), i++);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JToken item in v) list.Add(Convert(item, type.GetGenericArguments()[0], root, self));
                return list;
            }
            return v.ToObject(type);
        }

        // ---- instantiating ----

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, (Vector3 pos, Quaternion rot)? place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Only GameObjects and components can be copied here; any other Object, such as a
            // Material or a TextAsset, throws, unlike Unity, which clones those as well.
            if (source == null) throw new ArgumentException("Can't instantiate " + original);
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            Vector3 worldPos = source.transform.position;
            Quaternion worldRot = source.transform.rotation;
            if (parent != null)
            {
                Attach(copy.transform, parent);
                if (worldPositionStays)
                {
                    copy.transform.position = worldPos;
                    copy.transform.rotation = worldRot;
                }
            }
            if (place.HasValue)
            {
                copy.transform.position = place.Value.pos;
                copy.transform.rotation = place.Value.rot;
            }
            bool asset = parent != null && parent.gameObject._isAsset;
            Engine.MarkAsset(copy, asset);
            if (!asset && parent == null) Engine.AddRoot(copy);
            if (copy.activeInHierarchy) Engine.ActivateTree(copy);
            return original is GameObject ? copy : map[original];
        }

        /// <summary>A deep copy of a hierarchy, detached and silent; references inside the copy point into the copy.</summary>
        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject copy = CopyNode(source, null, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            return copy;
        }

        static GameObject CopyNode(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            bool was = Engine.CreatingAsset;
            Engine.CreatingAsset = true;
            GameObject go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            Engine.CreatingAsset = was;
            go._activeSelf = source._activeSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            pairs.Add((source.transform, go.transform));
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (parent != null) Attach(go.transform, parent);
            foreach (Component c in source._components.Where(c => !(c is Transform) && !c._destroyed))
            {
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                go._components.Add(nc);
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (Transform child in source.transform._children.Where(t => !t._destroyed))
                CopyNode(child.gameObject, go.transform, map, pairs);
            return go;
        }

        /// <summary>Copies what Unity serializes: public and [SerializeField] fields of scripts; every field of engine components.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (t == typeof(Transform) && (f.Name.Contains("_parent") || f.Name.Contains("_children"))) continue;
                    if (t == typeof(MonoBehaviour) || t == typeof(Behaviour) && f.Name != "_enabled") continue;
                    if (!engine && !engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case UnityEventBase e: return e.CloneWith(x => CopyValue(x, map));
                case string _: return v;
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    IList nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in l) nl.Add(CopyValue(item, map));
                    return nl;
                // Any other reference value, such as an instance of a serializable class or a
                // dictionary, is shared by the original and the copy in this stub. Unity copies
                // the values of serializable classes. It leaves fields it cannot serialize at
                // whatever value the new instance's field initializer gives.
                default: return v;
            }
        }
    }
}
