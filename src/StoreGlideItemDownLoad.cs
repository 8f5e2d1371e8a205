/*
 * Fills one store tile from a StorePool entry as a coroutine. It hides the tile's decorations,
 * then fetches and saves the name image and then the logo image. Last, it shows the badges and
 * price that fit the entry. For each image, GetFile decides whether to read a cached file under
 * the configured local path or fetch Url plus the file name. The progress bar is split in halves:
 * 0 to 0.5 for the name image and 0.5 to 1 for the logo. Any fetch or save failure shows the
 * failure message, hides the bar and ends the coroutine with the tile not marked ready.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

public class StoreGlideItemDownLoad : MonoBehaviour
{
    /// <summary>
    /// sm.Index and sm.InitSucess are set only after both images have loaded and saved, so every
    /// early exit leaves the tile marked as not ready.
    /// </summary>
    public IEnumerator Refurbish(StoreGlideItem sm,int iIndex)
    {
        StorePool pool = Unitil.FindComponent<StorePool>("/UI Root (3D)");
        
        StoreItem si = pool.Get(iIndex);
        // An index outside the pool, such as the empty slots on the last page, gets null from Get
        // and the tile reports failure.
        if (si == null) 
        { 
            sm.GetStoreFaild(); 
            yield break; 
        }

        // Each child is found by its name, so the tile prefab must contain every one of these
        // children.
        UISlider usProgressBar = Unitil.FindChildTransformComponent<UISlider>(sm.gameObject, "Progress Bar");
        UITexture utLogo = Unitil.FindChildTransformComponent<UITexture>(sm.gameObject, "Logo");
        UITexture utName = Unitil.FindChildTransformComponent<UITexture>(sm.gameObject, "Name");
        UISprite usHard0 = Unitil.FindChildTransformComponent<UISprite>(sm.gameObject, "Sprite (Hard0)");
        UISprite usHard1 = Unitil.FindChildTransformComponent<UISprite>(sm.gameObject, "Sprite (Hard1)");
        UISprite usHard2 = Unitil.FindChildTransformComponent<UISprite>(sm.gameObject, "Sprite (Hard2)");
        UISprite usInstall = Unitil.FindChildTransformComponent<UISprite>(sm.gameObject, "Sprite (Install)");
        UISprite usLePoint = Unitil.FindChildTransformComponent<UISprite>(sm.gameObject, "Sprite (LePoint)");
        UISprite usNew = Unitil.FindChildTransformComponent<UISprite>(sm.gameObject, "Sprite (New)");
        UILabel ulInfo = Unitil.FindChildTransformComponent<UILabel>(sm.gameObject, "Info");
        UILabel ulLePoint = Unitil.FindChildTransformComponent<UILabel>(sm.gameObject, "LePoint");

        usProgressBar.gameObject.SetActiveRecursively(true);
        usProgressBar.sliderValue = 0;

        // Everything is hidden first so badges left from the tile's previous entry don't show
        // while the new one loads.
        utLogo.enabled = false;
        utName.enabled = false;
        usHard0.enabled = false;
        usHard1.enabled = false;
        usHard2.enabled = false;
        usInstall.enabled = false;
        usLePoint.enabled = false;
        ulLePoint.enabled = false;
        usNew.enabled = false;
        ulInfo.enabled = true;
        ulInfo.text = "正在安装歌曲,请稍后...";

        string strDownLoadFile = string.Empty;
        bool bLocal = false;
        // strDownLoadFile and bLocal come back through ref. bLocal decides whether the loop and
        // the later waits yield.
        GetFile(si.NameFile, si.Url, ref strDownLoadFile, ref bLocal);

        WWW www = NGUITools.OpenURL(strDownLoadFile);
        // The bar is updated and a frame yielded only for remote fetches, or on iPhone; a local
        // file on other platforms is polled here without yielding.
        while (!www.isDone)
        {
            if (bLocal == false || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // The first half maps progress 0..1 onto 0..0.5, for example 0.6 gives 0.3.
                usProgressBar.sliderValue = 0 + www.progress / 2.0f;
                yield return 0;
            }
        }

        if (String.IsNullOrEmpty(www.error) == false)
        {
            ulInfo.text = "歌曲下载安装失败.";
            usProgressBar.gameObject.SetActiveRecursively(false);
            www.Dispose();
            yield break;
        }
        // The texture being replaced is destroyed first, so each refresh releases the one it
        // shows.
        if (utName.material.mainTexture)
        {
            Destroy(utName.material.mainTexture);
        }
        Unitil.ReTexturePer(utName, www.texture, new UnityEngine.Color(0.0f, 80.0f / 255.0f, 255.0f / 255.0f), 0.7f, 0.7f);
        utName.enabled = true;
        // A remote fetch waits one more frame before saving.
        if (bLocal == false)
        {
            yield return null;
        }

        if (www != null)
        {
            // Saving happens for cached and fetched files alike. A failed save ends the coroutine
            // the same way a failed fetch does.
            if (!Conf.SaveMusicFile(si.NameFile, www, true))
            {
                ulInfo.text = "歌曲下载安装失败.";
                usProgressBar.gameObject.SetActiveRecursively(false);
                www.Dispose();
                yield break;
            }
            www.Dispose();
            www = null;
        }
        // The name half counts as complete before the logo starts.
        usProgressBar.sliderValue = 0.5f;
        
        // The same ref variables are reused, so bLocal now describes the logo's source alone.
        GetFile(si.LogoFile, si.Url, ref strDownLoadFile, ref bLocal);
        
        www = NGUITools.OpenURL(strDownLoadFile);
        while (!www.isDone)
        {
            if (bLocal == false || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // The second half adds to 0.5, for example progress 0.6 gives 0.5 + 0.3 = 0.8.
                usProgressBar.sliderValue = 0.5f + www.progress / 2.0f;
                yield return 0;
            }
        }

        if (String.IsNullOrEmpty(www.error) == false)
        {
            ulInfo.text = "歌曲下载安装失败.";
            usProgressBar.gameObject.SetActiveRecursively(false);
            www.Dispose();
            yield break;
        }
        if (utLogo.material.mainTexture)
        {
            Destroy(utLogo.material.mainTexture);
        }
        Unitil.ReTexturePer(utLogo, www.texture, new UnityEngine.Color(1.0f, 1.0f, 1.0f), 0.7f, 0.7f);
        utLogo.enabled = true;


        if (bLocal == false)
        {
            yield return null;
        }
        if (www != null) 
        {
            if (!Conf.SaveMusicFile(si.LogoFile, www, true))
            {
                ulInfo.text = "歌曲下载安装失败.";
                usProgressBar.gameObject.SetActiveRecursively(false);
                www.Dispose();
                yield break;
            }
            www.Dispose();
            www = null;
        }
        // The message is cleared only after both images are saved.
        ulInfo.text = string.Empty;

        usProgressBar.sliderValue = 1.0f;
        usProgressBar.gameObject.SetActiveRecursively(false);

        // A difficulty sprite shows for each non-empty Hard file name.
        if (si.Hard0File.Length > 0)
        {
            usHard0.enabled = true;
        }

        if (si.Hard1File.Length > 0)
        {
            usHard1.enabled = true;
        }

        if (si.Hard2File.Length > 0)
        {
            usHard2.enabled = true;
        }

        if (si.FileNew)
        {
            usNew.enabled = true;
        }

        if (si.Install)
        {
            usInstall.enabled = true;
        }
        // A price shows only for entries not yet bought, and only for price types 1, 2 or 101 to
        // 200. Other types show no price.
        if (!si.Buy)
        {
            if (si.PriceType == 1 || si.PriceType == 2)
            {
                usLePoint.enabled = true;
                ulLePoint.enabled = true;
                ulLePoint.text = si.Price.ToString();
            } else if (si.PriceType >= 101 && si.PriceType <= 200)
            {
                usLePoint.enabled = true;
                ulLePoint.enabled = true;
                ulLePoint.text = si.Price.ToString();
            }
        }
        // Setting these last keeps StoreGlidePanel ignoring clicks on this tile until it is
        // complete.
        sm.Index = iIndex;
        sm.InitSucess = true;
    }

    private void GetFile(string strFile, string strUrl, ref string strDownLoadFile, ref bool bLocal)
    {
        string strName = Unitil.GetFileName(strFile);
        string strExt = Unitil.GetFileExt(strFile).ToLower();
        if (strExt.CompareTo("png") == 0)
        {
            strExt = "mbx";
        }

        string strPath = Conf.Instance.m_ConfAndroid.Path + strName + "." + strExt;

        if (File.Exists(strPath))
        {
            strDownLoadFile = "file://" + strPath;
            bLocal = true;
        }
        else
        {
            strDownLoadFile = strUrl + strFile;
            bLocal = false;
        }
    }
}
