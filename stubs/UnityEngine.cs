// Stand-in for Unity's engine (UnityEngine.dll), which is not rebuilt: only the members that MagicWeapons and its host
// example call. Unity sends Awake and OnDestroy by name, public or private; asset bundles here are the placeholder's
// list of prefab names, one a line, with no art.
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
  public class Object
  {
    public string name = "";

    /// <summary>
    /// OnDestroy runs at once here, unlike Unity, which defers destruction to the end of the frame.
    /// </summary>
    public static void Destroy(Object obj)
    {
      foreach (Component component in obj is GameObject gameObject ? gameObject.Components : [(Component)obj])
        component.SendMessage("OnDestroy");
    }
  }

  public class Component : Object
  {
    public GameObject gameObject = null!;

    internal void SendMessage(string methodName) =>
      GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
  }

  public class MonoBehaviour : Component
  {
  }

  public class GameObject : Object
  {
    internal readonly List<Component> Components = [];

    public GameObject(string name) => this.name = name;

    public T AddComponent<T>() where T : Component, new()
    {
      T component = new() { gameObject = this, name = name };
      Components.Add(component);
      component.SendMessage("Awake");
      return component;
    }
  }

  public class AssetBundle : Object
  {
    private readonly HashSet<string> _assetNames = [];

    public static AssetBundle LoadFromStream(Stream stream)
    {
      AssetBundle bundle = new();
      using StreamReader reader = new(stream);
      while (reader.ReadLine() is { } line)
        if (line.Trim() is { Length: > 0 } assetName) bundle._assetNames.Add(assetName);
      return bundle;
    }

    public T? LoadAsset<T>(string name) where T : Object =>
      _assetNames.Contains(name) ? new GameObject(name) as T : null;
  }
}

namespace UnityEngine.UI
{
  // One plain type, only so that the plug-in's import of this namespace compiles.
  public class Text : MonoBehaviour
  {
  }
}
