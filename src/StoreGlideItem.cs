/*
 * Drives one slot in the store list. Refurbish clears every badge, binds the slot to a pool index
 * and replaces its child downloader prefab. It runs that prefab's Refurbish coroutine on this
 * component, so StopAllCoroutines here also cancels an earlier run. DownLoad redraws the install,
 * price and new badges from a StoreItem, and GetLogo and GetName give the textures to the Buy
 * dialog.
 */
using UnityEngine;
using System.Security.Cryptography;
using System;

public class StoreGlideItem : MonoBehaviour {
	public GameObject		m_PrefabStoreMenuDownLoad;
    private int				m_iIndex;
    private bool			m_bInitSucess;
    private GameObject		m_goStoreMenuDownLoad;

    public int Index {
        get { return m_iIndex; } 
        // The setters lock on this instance; the getters read without a lock.
        set { lock (this) { m_iIndex = value; } } 
    }

    public bool InitSucess {
        get { return m_bInitSucess; } 
        set { lock (this) { m_bInitSucess = value; } } 
    }
    
    public void Init() {
		gameObject.SetActiveRecursively(false);
	}
	
    public void GetStoreFaild() {
		gameObject.SetActiveRecursively(false);
	}
	
	public void Refurbish(int iIndex) {
		gameObject.SetActiveRecursively(true);
		Unitil.FindChildTransformComponent<UITexture>(this.gameObject, "Logo").enabled = false;
		Unitil.FindChildTransformComponent<UITexture>(this.gameObject, "Name").enabled = false;
		Unitil.FindChildTransformComponent<UISprite>(this.gameObject, "Sprite (Hard0)").enabled = false;
		Unitil.FindChildTransformComponent<UISprite>(this.gameObject, "Sprite (Hard1)").enabled = false;
		Unitil.FindChildTransformComponent<UISprite>(this.gameObject, "Sprite (Hard2)").enabled = false;
		Unitil.FindChildTransformComponent<UISprite>(this.gameObject, "Sprite (Install)").enabled = false;
		Unitil.FindChildTransformComponent<UISprite>(this.gameObject, "Sprite (LePoint)").enabled = false;
		Unitil.FindChildTransformComponent<UISprite>(this.gameObject, "Sprite (New)").enabled = false;
		Unitil.FindChildTransformComponent<UILabel>(this.gameObject, "Info").enabled = false;
		Unitil.FindChildTransformComponent<UILabel>(this.gameObject, "LePoint").enabled = false;
		
		if (m_goStoreMenuDownLoad != null) {
			// The earlier download runs on this slot, so it is stopped with its downloader.
			StopAllCoroutines();
			DestroyObject(m_goStoreMenuDownLoad);
		}
		Index = iIndex;
		// Reset before the new download starts; only the downloader coroutine can mark the slot
		// ready again.
		InitSucess = false;
		m_goStoreMenuDownLoad = NGUITools.AddChild(gameObject, m_PrefabStoreMenuDownLoad);
		// If the prefab could not be added, the slot stays visible with its badges off and
		// InitSucess false.
		if (m_goStoreMenuDownLoad == null) {
            return;
		}
		StartCoroutine(m_goStoreMenuDownLoad.GetComponent<StoreGlideItemDownLoad>().Refurbish(this, iIndex));
	}
	
	public void DownLoad(StoreItem si) {
        UISprite spInstall = Unitil.FindChildTransformComponent<UISprite>(this.gameObject, "Sprite (Install)");
        UISprite spLePoint = Unitil.FindChildTransformComponent<UISprite>(this.gameObject, "Sprite (LePoint)");
        UISprite spNew = Unitil.FindChildTransformComponent<UISprite>(this.gameObject, "Sprite (New)");
        UILabel ulLePoint = Unitil.FindChildTransformComponent<UILabel>(this.gameObject, "LePoint");
        
        // An installed entry always hides the price badge and price label.
        if (si.Install == true) {
            spInstall.enabled = true;
            spLePoint.enabled = false;
            ulLePoint.enabled = false;
        } else {
            spInstall.enabled = false;
        }
        // A bought entry hides the price. Unbought types 1, 2 and 101–200 show si.Price; other
        // types leave the price badges as they were.
        if (si.Buy == true) {
            spLePoint.enabled = false;
            ulLePoint.enabled = false;
        } else {
	        if ((si.PriceType == 1) || (si.PriceType == 2)) {
	            spLePoint.enabled = true;
	            ulLePoint.enabled = true;
	            ulLePoint.text = si.Price.ToString();
	        } else if ((si.PriceType >= 101) && (si.PriceType <= 200)) {
	            spLePoint.enabled = true;
	            ulLePoint.enabled = true;
	            ulLePoint.text = si.Price.ToString();
			}
		}
        if (si.FileNew == true) {
            spNew.enabled = true;
        } else {
            spNew.enabled = false;
        }
	}
	
	public Texture2D GetLogo() {
		UITexture utLogo = Unitil.FindChildTransformComponent<UITexture>(this.gameObject, "Logo");
		// The cast assumes the material's main texture is a Texture2D; any other texture type
		// makes it throw.
		return (Texture2D)utLogo.material.mainTexture;
	}
	
	public Texture2D GetName() {
		UITexture utName = Unitil.FindChildTransformComponent<UITexture>(this.gameObject, "Name");
		return (Texture2D)utName.material.mainTexture;
	}
}
