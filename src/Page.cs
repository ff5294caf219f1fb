/*
 * Base for UI pages shown by toggling their GameObject. Open runs OnInit once, starts the minimum
 * show time, calls OnOpen and activates; Close is refused until that time has passed unless
 * forced.
 */
using UnityEngine;

public class Page : MonoBehaviour
{
    private bool inited = false;
    public bool IsOpen { get { return gameObject.activeSelf; } }
    private float canCloseTime = 0;
    public float minShowTimeLen = 0;
    
    public virtual void Open()
    {
        // OnInit runs again on every Open unless an override calls base.OnInit, which is what sets
        // inited.
        if (!inited) OnInit();
        canCloseTime = Time.time + minShowTimeLen;
        OnOpen();
        gameObject.SetActive(true);
    }

    public virtual bool CanClose()
    {
        // Strict comparison: with minShowTimeLen 0, a Close in the same frame as Open is still
        // refused, because Time.time has not advanced.
        return Time.time > canCloseTime;
    }
    
    public virtual void Close()
    {
        Close(false);
    }
    
    public virtual void Close(bool force)
    {
        if (!CanClose() && !force)
        {
            return;
        }

        OnClose();
        gameObject.SetActive(false);
    }

    #region override fun

    public virtual void OnInit()
    {
        inited = true;
    }

    public virtual void OnOpen()
    {
    }
    
    public virtual void OnClose()
    {
    }

    #endregion
}
