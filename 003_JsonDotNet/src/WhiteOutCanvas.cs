/*
 * Fades a white image out and then destroys its own object; CloseFading destroys the object at
 * once.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fade effect
/// </summary>
public class WhiteOutCanvas : MonoBehaviour
{
    #region PrivateInspectorMembers

    [SerializeField]
    private Image whiteOut;
    private float speed = 0.2f;

    #endregion
    #region PublicMethods

    /// <summary>
    /// Run world
    /// </summary>
    public void StartFading ()
    {
        // The fade runs as a coroutine on this object, so deactivating the object stops it.
        StartCoroutine (Fading ());
    }

    /// <summary>
    /// Close world
    /// </summary>
    public void CloseFading ()
    {
        
        try
        {
            Destroy ( gameObject );
        }
        catch (Exception )
        {
        }
    }

    #endregion
    #region PrivateMethods

    private IEnumerator Fading ()
    {
        while ( whiteOut.color.a > 0 )
        {
            var col = whiteOut.color;
            // At speed 0.2, a fully opaque image takes about five seconds. Alpha may end slightly
            // below 0, which is what ends the loop.
            col.a -= Time.deltaTime* speed;
            whiteOut.color = col;
            yield return null;
        }
        Destroy ( gameObject );
    }

    #endregion
}
