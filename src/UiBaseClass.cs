/*
 * On Awake, scales any attached GUITexture's pixel inset by the screen width relative to a
 * 1136-pixel reference and centres it on the object.
 */
using UnityEngine;

public class UiBaseClass : MonoBehaviour
{

    float m_fDefaultWidth = 1136f;

    protected Rect ResizeRect(GUITexture tex)
    {
        Rect resultRect;
        float fBgPiexlWidth = tex.pixelInset.width;
        float fBgPiexlHeight = tex.pixelInset.height;
        // Example: a 568-pixel-wide screen gives 0.5, so a 200x100 inset becomes 100x50 at
        // (-50,-25).
        float fScaleWidth = (float)Screen.width / m_fDefaultWidth;

        fBgPiexlWidth *= fScaleWidth;
        // Height uses the width scale too, so the aspect ratio is kept.
        fBgPiexlHeight *= fScaleWidth;

        resultRect = new Rect(-(fBgPiexlWidth * 0.5f), -(fBgPiexlHeight * 0.5f), fBgPiexlWidth, fBgPiexlHeight);

        tex.pixelInset = resultRect;
        return resultRect;
    }

    protected Rect ResizeText(GUIText text)
    {
        return new Rect();
    }

    public void SetPosition(Vector3 pos)
    {
        transform.localPosition = pos;

    }

    // Use this for initialization
    void Awake()
    {
        GUITexture lTexture = (GUITexture)GetComponent("GUITexture");

        if (lTexture)
        {
            ResizeRect(lTexture);
        }
    }

} // UiBaseClass
