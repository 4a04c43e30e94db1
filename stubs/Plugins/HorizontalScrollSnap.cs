// Stand-in for the UI Extensions' HorizontalScrollSnap: a
// paged horizontal scroll view. Going to a page sets the ScrollRect on the same object, if any,
// to that page and raises the page-changed event that the scene wires to the pop.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
	public class HorizontalScrollSnap : MonoBehaviour
	{
		public class SelectionPageChangedEvent : UnityEvent<int> { }
		public SelectionPageChangedEvent OnSelectionPageChangedEvent { get; } = new SelectionPageChangedEvent();
		bool started;

		void Start() { started = true; }
		public bool isInit() { return started; }
		public void GoToScreen(int screenIndex)
		{
			ScrollRect scroll = GetComponent<ScrollRect>();
			if (scroll != null && scroll.content != null)
			{
				int pages = scroll.content.childCount;
				scroll.horizontalNormalizedPosition = pages > 1 ? (float)screenIndex / (pages - 1) : 0f;
			}
			OnSelectionPageChangedEvent.Invoke(screenIndex);
		}
	}
}
