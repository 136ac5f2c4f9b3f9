// Stand-in for the NGUI widget kit: UIDragScrollView, which marks an item whose drags move a scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
