// Stand-in for NGUI's layout and scrolling components: they keep what the code sets and arrange nothing.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public bool repositionNow;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public void Reposition() { repositionNow = false; }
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
