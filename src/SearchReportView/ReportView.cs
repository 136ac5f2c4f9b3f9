/*
 * Base tab view: Init stores the tab button, content root and owning popup. On and Off swap the
 * tab's On and Off children and show or hide the root. Refresh is an empty hook for subclasses.
 */
using UnityEngine;

namespace SearchReportView
{
	class ReportView : MonoBehaviour
	{
		public string _name = "";
		public Transform _tap;
		public Transform _root;
		public PopupBase _parentForm;

		public virtual void Init( string name, Transform tap, Transform root, PopupBase parentForm)
		{
			_name = name;
			_tap = tap;
			_root = root;
			_parentForm = parentForm;
		}

		public void On()
		{
			_tap.Find( "On").gameObject.SetActive( true);
			_tap.Find( "Off").gameObject.SetActive( false);
			_root.gameObject.SetActive( true);
		}

		public void Off()
		{
			_tap.Find( "On").gameObject.SetActive( false);
			_tap.Find( "Off").gameObject.SetActive( true);
			_root.gameObject.SetActive( false);
		}

		public virtual void Refresh()
		{
		}
	}
}
