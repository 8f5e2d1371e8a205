/*
 * Static helpers the scene scripts call: they make children from prefabs at a chosen local
 * position, find objects by name under a parent or by scene path, set parts of a local position or
 * scale while keeping the rest, and size NGUI widgets to their image before stretching them.
 * ReTexturePer goes through MakePixelPerfectPer, which relies on the widget's own MakePixelPerfect
 * to set the base size before it applies the factors.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// Helpers the scene scripts share: children made from prefabs, lookups by name and path,
/// positions, and textures sized to their image.
/// </summary>
public static class Unitil
{
    public static T AddChild<T>(GameObject goParent, GameObject goPrefab, int iZ) where T : Component
    {
        // The child sits at x 0, y 0 and depth iZ; the result is null when the copy carries no T.
        return AddChild(goParent, goPrefab, new Vector3(0, 0, iZ)).GetComponent<T>();
    }

    public static GameObject AddChild(GameObject goParent, GameObject goPrefab, Vector3 vPos)
    {
        GameObject go = NGUITools.AddChild(goParent, goPrefab);
        // NGUITools.AddChild already zeroes the position, so the position set here is the one that
        // stays.
        go.transform.localPosition = vPos;
        return go;
    }

    // Searches go's descendants, inactive ones too, for the first one of that name.
    public static GameObject FindChildGameObject(GameObject go, string strName)
    {
        // The search is depth first, so a match deep under an earlier child is returned before a
        // later child of the same name.
        foreach (Transform t in go.transform)
        {
            if (t.gameObject.name == strName)
            {
                return t.gameObject;
            }
            GameObject goChild = FindChildGameObject(t.gameObject, strName);
            if (goChild != null)
            {
                return goChild;
            }
        }
        return null;
    }

    public static T FindChildTransformComponent<T>(GameObject go, string strName) where T : Component
    {
        GameObject goChild = FindChildGameObject(go, strName);
        if (goChild == null)
        {
            return null;
        }
        return goChild.GetComponent<T>();
    }

    public static T FindComponent<T>(string strPath) where T : Component
    {
        // The path must name an existing, active object, because GameObject.Find gives null
        // otherwise and GetComponent on null throws.
        return GameObject.Find(strPath).GetComponent<T>();
    }

    public static void SetX(GameObject go, float fX)
    {
        Vector3 v = go.transform.localPosition;
        go.transform.localPosition = new Vector3(fX, v.y, v.z);
    }

    public static void SetY(GameObject go, float fY)
    {
        Vector3 v = go.transform.localPosition;
        go.transform.localPosition = new Vector3(v.x, fY, v.z);
    }

    public static void SetXY(GameObject go, float fX, float fY)
    {
        Vector3 v = go.transform.localPosition;
        go.transform.localPosition = new Vector3(fX, fY, v.z);
    }

    public static void SetScaleXY(GameObject go, float fX, float fY)
    {
        go.transform.localScale = new Vector3(fX, fY, go.transform.localScale.z);
    }

    // Puts the texture on the widget, tinted, at its own size times the factors.
    public static void ReTexturePer(UITexture ut, Texture2D tex, Color color, float fPerX, float fPerY)
    {
        ut.material.mainTexture = tex;
        ut.color = color;
        ut.MakePixelPerfectPer(fPerX, fPerY);
    }

    public static void MakePixelPerfectPer(this UIWidget uw, float fPerX = 1, float fPerY = 1)
    {
        uw.MakePixelPerfect();
        Vector3 v = uw.transform.localScale;
        // MakePixelPerfect sets the base size first, so the factors scale the image size: a 200 x
        // 100 texture with factors 0.5 and 2 gives 100 x 200.
        uw.transform.localScale = new Vector3(v.x * fPerX, v.y * fPerY, v.z);
    }

    // "a.png" gives "a".
    public static string GetFileName(string strFile)
    {
        return Path.GetFileNameWithoutExtension(strFile);
    }

    // "a.png" gives "png".
    public static string GetFileExt(string strFile)
    {
        // A name with no extension gives an empty string, and for "a.tar.gz" only "gz" is
        // returned.
        return Path.GetExtension(strFile).TrimStart('.');
    }
}
