// Stand-in for NGUI's layout and scrolling components: they keep what the code sets and arrange nothing.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public bool repositionNow;
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
	public GameObject centeredObject;
	public void CenterOn(Transform target) { centeredObject = target == null ? null : target.gameObject; }
}
