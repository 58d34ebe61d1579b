/*
 * Switches shaders between a normal and a grey variant by name. The grey variant is the same name
 * with _Grey appended, looked up with Shader.Find. The GameObject overloads apply this to every
 * renderer found under an object. They change either shared materials, which affects every user of
 * them, or per-renderer material instances.
 */
using System.Collections.Generic;
using UnityEngine;
using Runner;

// 灰度处理
public class ShaderGrey {
  private const string Key = "_Grey";

  public static bool isGrey(Shader shader) {
    if (shader.name.EndsWith (Key)) {
      return true;
    }
    return false;
  }

  public static Shader Toggle(Shader shader) {
    var name = shader.name;
    if (name.EndsWith (Key)) {
      name = name.Remove (name.Length - Key.Length, Key.Length);
    } else {
      name += Key;
    }

    // When the target name is not found the input shader is returned, so a missing variant leaves
    // the look unchanged.
    var s = Shader.Find (name);
    if (s == null) {
      Debuger.LogError ("Toggle:" + name + " not find!");
      return shader;
    }
    return s;
  }

  public static Shader GetGrey(Shader shader) {
    if (isGrey (shader)) {
      return shader;
    }
    return Toggle (shader);
  }

  public static Shader Revert(Shader shader) {
    if (!isGrey (shader)) {
      return shader;
    }
    return Toggle (shader);
  }

  public static void SetGrey(GameObject obj, bool shared = false) {
    var rs = Runner.Utils.FindAllComponent<Renderer> (obj);
    if (shared)
    {
      foreach (var r in rs) {
        r.sharedMaterial.shader = GetGrey (r.sharedMaterial.shader);
      }
    }
    else
    {
      foreach (var r in rs) {
        // Reading renderer.material gives each renderer its own material copy; the source shader
        // comes from the shared material.
        r.material.shader = GetGrey (r.sharedMaterial.shader);
      }     
    }
  }

  public static void Revert(GameObject obj, bool shared = false) {
    var rs = Runner.Utils.FindAllComponent<Renderer> (obj);
    if (shared)
    {
      foreach (var r in rs) {
        r.sharedMaterial.shader = Revert (r.sharedMaterial.shader);
      }
    }
    else
    {
      foreach (var r in rs) {
        r.material.shader = Revert (r.sharedMaterial.shader);
      }
    }
  }

  public static void Toggle(GameObject obj, bool shared = false) {
    var rs = Runner.Utils.FindAllComponent<Renderer> (obj);
    if (shared)
    {
      // Each shared material is toggled once, since toggling it again for a second renderer would
      // undo the first change.
      var done = new HashSet<Material> ();
      foreach (var r in rs) {
        if (done.Add (r.sharedMaterial)) {
          r.sharedMaterial.shader = Toggle (r.sharedMaterial.shader);
        }
      }
    }
    else
    {
      foreach (var r in rs) {
        r.material.shader = Toggle (r.sharedMaterial.shader);
      }     
    }


  }
}
