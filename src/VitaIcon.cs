/*
 * Creates and configures a Unity UI icon that shows one of eight sprites. Make instantiates the
 * "Prefab/UI/VitaIcon" resource and calls SetType, which writes the sprite name and pixel size
 * into the child sprite that Awake looked up. Because SetType needs that lookup, it only works
 * once Awake has run. Callers then chain SetParentAndTransform to attach and place the icon, and
 * may later call SetDepth or SetIconActive.
 */
using UnityEngine;

public class VitaIcon : MonoBehaviour
{
  public enum Type
	{
		ICON_0001,
		ICON_0002,
		ICON_0003,
		ICON_0004,
		ICON_0005,
		ICON_0006,
		ICON_0007,
		ICON_0008,
  };

	UISprite m_IconSprite;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
  void Awake()
  {
      // The prefab must have a child named "IconSprite" carrying a UISprite; without one, this
      // line throws and m_IconSprite stays null.
      m_IconSprite = this.transform.FindChild("IconSprite").gameObject.GetComponent<UISprite>();
      m_IconSprite.depth = 1;
  }

  public static VitaIcon Make( Type type )
	{
      GameObject objIcon = (GameObject)Instantiate(Resources.Load("Prefab/UI/VitaIcon"));
      VitaIcon ret = objIcon.GetComponent<VitaIcon>();
      // SetType writes to m_IconSprite, so it depends on Awake having run when the prefab was
      // instantiated.
      ret.SetType(type);
      return ret ;
	}

	public VitaIcon SetParentAndTransform( GameObject parent, float x, float y,float scaleX=1.0F,float scaleY=1.0F ,bool bActive = true)
	{
		this.transform.parent = parent.transform;
		// The position is local to the new parent, and z is always 0.
		this.transform.localPosition = new Vector3(x, y, 0);
		this.transform.localScale = new Vector3(scaleX,scaleY, (float)1);
    this.SetIconActive(bActive);
		return this;
	}
	public void SetDepth( int index )
	{
		// This sets the depth of the UIPanel on this object, not of the sprite, whose depth Awake
		// fixed at 1.
		this.GetComponent<UIPanel>().depth = index;	
	}
	public void SetIconActive( bool bActive )
	{
		m_IconSprite.gameObject.SetActive( bActive );
	}

    void SetType( Type type )
    {
        // Each type maps to its sprite name and a fixed size; for example, ICON_0001 gives 56 by
        // 74, and ICON_0007 and ICON_0008 both give 22 by 32.
        switch (type)
        {
            case Type.ICON_0001:
                m_IconSprite.spriteName = "vita_icon_0001";
                m_IconSprite.width = 56;
                m_IconSprite.height = 74;
                break;
            case Type.ICON_0002:
                m_IconSprite.spriteName = "vita_icon_0002";
                m_IconSprite.width = 27;
                m_IconSprite.height = 27;
                break;
            case Type.ICON_0003:
                m_IconSprite.spriteName = "vita_icon_0003";
                m_IconSprite.width = 27;
                m_IconSprite.height = 27;
                break;

              
            case Type.ICON_0004:
                m_IconSprite.spriteName = "vita_icon_0004";
                m_IconSprite.width = 27;
                m_IconSprite.height = 27;
                break;

            case Type.ICON_0005:
                m_IconSprite.spriteName = "vita_icon_0005";
                m_IconSprite.width = 27;
                m_IconSprite.height = 27;
                break;
            case Type.ICON_0006:
                m_IconSprite.spriteName = "vita_icon_0006";
                m_IconSprite.width = 38;
                m_IconSprite.height = 38;
                break;
            case Type.ICON_0007:
                m_IconSprite.spriteName = "vita_icon_0007";
                m_IconSprite.width = 22;
                m_IconSprite.height = 32;
                break;
            case Type.ICON_0008:
                m_IconSprite.spriteName = "vita_icon_0008";
                m_IconSprite.width = 22;
                m_IconSprite.height = 32;
                break;

        }
    }
}
